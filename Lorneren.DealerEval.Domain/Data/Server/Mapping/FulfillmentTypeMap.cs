/*
 * Configures how Entity Framework Core maps the FulfillmentType entity onto the
 * dbo.FulfillmentType table. The table has an int key that the database generates on insert and a
 * name column of up to 100 characters. The nested constant structs hold the table and column names
 * that Configure passes to the builder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class FulfillmentTypeMap : IEntityTypeConfiguration<FulfillmentType>
    {
        public readonly struct Table
        {
            public const string Schema = "dbo";

            public const string Name = "FulfillmentType";
        }

        public readonly struct Columns
        {
            public const string FulfillmentTypeId = "FulfillmentTypeId";

            public const string FulfillmentTypeName = "FulfillmentTypeName";
        }

        public void Configure(EntityTypeBuilder<FulfillmentType> builder)
        {
            builder.ToTable(FulfillmentTypeMap.Table.Name, FulfillmentTypeMap.Table.Schema);

            // Because the key is generated on add, a new fulfillment type is inserted with its id
            // left unset, and EF Core reads the database value back after saving.
            builder.HasKey(t => t.FulfillmentTypeId);

            // Properties
            builder.Property(t => t.FulfillmentTypeId)
                .IsRequired()
                .HasColumnName(FulfillmentTypeMap.Columns.FulfillmentTypeId)
                .HasColumnType("int")
                .ValueGeneratedOnAdd();

            // There is no IsRequired call here, so whether the name may be null follows EF Core's
            // convention for the property's CLR type.
            builder.Property(t => t.FulfillmentTypeName)
                .HasColumnName(FulfillmentTypeMap.Columns.FulfillmentTypeName)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);
        }
    }
}
