/*
 * Maps QuestionnaireType onto the dbo.QuestionnaireType lookup table with a database-generated int
 * key and a required name of up to 100 characters. Columns with the same names also appear in the
 * QuestionnaireList view.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionnaireTypeMap : IEntityTypeConfiguration<QuestionnaireType>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionnaireType";
    }

    public readonly struct Columns
    {
        public const string QuestionnaireTypeId = "QuestionnaireTypeId";
        public const string QuestionnaireTypeName = "QuestionnaireTypeName";
    }

    public void Configure(EntityTypeBuilder<QuestionnaireType> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.QuestionnaireTypeId);

        // A new type added with id 0 gets its id from the database on save.
        builder.Property(t => t.QuestionnaireTypeId).HasColumnType("int").HasColumnName(Columns.QuestionnaireTypeId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.QuestionnaireTypeName).HasColumnType("nvarchar(100)").HasColumnName(Columns.QuestionnaireTypeName).HasMaxLength(100).IsRequired();
    }
}
