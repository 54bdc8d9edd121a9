/*
 * Configures how Entity Framework Core maps the EvaluationStatus entity onto the
 * dbo.EvaluationStatus table. The table has an int key that the database generates on insert and a
 * name column of up to 100 characters. The nested constant structs hold the table and column names
 * that Configure passes to the builder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    
    public class EvaluationStatusMap : IEntityTypeConfiguration<EvaluationStatus>
    {
        public readonly struct Table
        {
            public const string Schema = "dbo";

            public const string Name = "EvaluationStatus";
        }

        public readonly struct Columns
        {
            public const string EvaluationStatusId = "EvaluationStatusId";

            public const string EvaluationStatusName = "EvaluationStatusName";
        }

        public void Configure(EntityTypeBuilder<EvaluationStatus> builder)
        {
            builder.ToTable(EvaluationStatusMap.Table.Name, EvaluationStatusMap.Table.Schema);

            // Because the key is generated on add, a new status is inserted with its id left
            // unset, and EF Core reads the database value back after saving.
            builder.HasKey(t => t.EvaluationStatusId);

            // Properties
            builder.Property(t => t.EvaluationStatusId)
                .IsRequired()
                .HasColumnName(EvaluationStatusMap.Columns.EvaluationStatusId)
                .HasColumnType("int")
                .ValueGeneratedOnAdd();

            // There is no IsRequired call here, so whether the name may be null follows EF Core's
            // convention for the property's CLR type.
            builder.Property(t => t.EvaluationStatusName)
                .HasColumnName(EvaluationStatusMap.Columns.EvaluationStatusName)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);
        }
    }
}
