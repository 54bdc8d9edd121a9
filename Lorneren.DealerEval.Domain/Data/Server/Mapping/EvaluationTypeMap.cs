/*
 * Configures how Entity Framework Core maps the EvaluationType entity onto the dbo.EvaluationType
 * table. The table has an int key that the database generates on insert and a name column of up to
 * 100 characters. The nested constant structs hold the table and column names that Configure
 * passes to the builder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class EvaluationTypeMap : IEntityTypeConfiguration<EvaluationType>
    {
        public readonly struct Table
        {
            public const string Schema = "dbo";

            public const string Name = "EvaluationType";
        }

        public readonly struct Columns
        {
            public const string EvaluationTypeId = "EvaluationTypeId";

            public const string EvaluationTypeName = "EvaluationTypeName";
        }

        public void Configure(EntityTypeBuilder<EvaluationType> builder)
        {
            builder.ToTable(EvaluationTypeMap.Table.Name, EvaluationTypeMap.Table.Schema);

            // Because the key is generated on add, a new type is inserted with its id left unset,
            // and EF Core reads the database value back after saving.
            builder.HasKey(t => t.EvaluationTypeId);

            // Properties
            builder.Property(t => t.EvaluationTypeId)
                .IsRequired()
                .HasColumnName(EvaluationTypeMap.Columns.EvaluationTypeId)
                .HasColumnType("int")
                .ValueGeneratedOnAdd();

            // There is no IsRequired call here, so whether the name may be null follows EF Core's
            // convention for the property's CLR type.
            builder.Property(t => t.EvaluationTypeName)
                .HasColumnName(EvaluationTypeMap.Columns.EvaluationTypeName)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);
        }
    }
}
