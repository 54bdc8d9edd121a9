/*
 * Maps QuestionnaireStatus onto the dbo.QuestionnaireStatus lookup table: an int key generated by
 * the database on insert and a required name of at most 100 characters. Names are read from the
 * nested Table and Columns constants.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionnaireStatusMap : IEntityTypeConfiguration<QuestionnaireStatus>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionnaireStatus";
    }

    public readonly struct Columns
    {
        public const string QuestionnaireStatusId = "QuestionnaireStatusId";
        public const string QuestionnaireStatusName = "QuestionnaireStatusName";
    }

    public void Configure(EntityTypeBuilder<QuestionnaireStatus> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.QuestionnaireStatusId);

        builder.Property(t => t.QuestionnaireStatusId).HasColumnType("int").HasColumnName(Columns.QuestionnaireStatusId).IsRequired().ValueGeneratedOnAdd();
        // The name is required and non-nullable in the database, so a status saved without one is
        // rejected.
        builder.Property(t => t.QuestionnaireStatusName).HasColumnType("nvarchar(100)").HasColumnName(Columns.QuestionnaireStatusName).HasMaxLength(100).IsRequired();
    }
}
