/*
 * Maps QuestionStatus onto the dbo.QuestionStatus lookup table with a database-generated int key
 * and a required name of up to 100 characters. QuestionnaireQuestionMap refers to this table
 * through its QuestionStatusId foreign key.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionStatusMap : IEntityTypeConfiguration<QuestionStatus>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionStatus";
    }

    public readonly struct Columns
    {
        public const string QuestionStatusId = "QuestionStatusId";
        public const string QuestionStatusName = "QuestionStatusName";
    }

    public void Configure(EntityTypeBuilder<QuestionStatus> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.QuestionStatusId);

        // Because the key is generated on add, a new status saved with id 0 gets the next database
        // value.
        builder.Property(t => t.QuestionStatusId).HasColumnType("int").HasColumnName(Columns.QuestionStatusId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.QuestionStatusName).HasColumnType("nvarchar(100)").HasColumnName(Columns.QuestionStatusName).HasMaxLength(100).IsRequired();
    }
}
