/*
 * Configures how Entity Framework Core maps BusinessUnit onto the dbo.BusinessUnit table: an int
 * key, a required name of up to 100 characters and a required bit flag. Every database name
 * Configure uses comes from the nested Table and Columns constants.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class BusinessUnitMap : IEntityTypeConfiguration<BusinessUnit>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "BusinessUnit";
    }

    public readonly struct Columns
    {
        public const string BusinessUnitId = "BusinessUnitId";
        public const string BusinessUnitName = "BusinessUnitName";
        public const string IsEnabled = "IsEnabled";
    }

    public void Configure(EntityTypeBuilder<BusinessUnit> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.BusinessUnitId);

        // ValueGeneratedOnAdd leaves the key to the database, so a new unit added with
        // BusinessUnitId 0 receives its real id when SaveChanges runs.
        builder.Property(t => t.BusinessUnitId).HasColumnType("int").HasColumnName(Columns.BusinessUnitId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.BusinessUnitName).HasColumnType("nvarchar(100)").HasColumnName(Columns.BusinessUnitName).HasMaxLength(100).IsRequired();
        builder.Property(t => t.IsEnabled).HasColumnType("bit").HasColumnName(Columns.IsEnabled).IsRequired();
    }
}
