/*
 * Maps DealerBusinessUnit onto dbo.DealerBusinessUnit: one row per dealer and business unit
 * pairing, with its own int identity key and two required int foreign keys. Configure sets the
 * table, key and columns, then declares a one-to-many relationship from each of Dealer and
 * BusinessUnit to this type.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DealerBusinessUnitMap : IEntityTypeConfiguration<DealerBusinessUnit>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "DealerBusinessUnit";
    }

    public readonly struct Columns
    {
        public const string DealerBusinessUnitId = "DealerBusinessUnitId";
        public const string DealerId = "DealerId";
        public const string BusinessUnitId = "BusinessUnitId";
    }

    public void Configure(EntityTypeBuilder<DealerBusinessUnit> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(e => e.DealerBusinessUnitId);

        builder.Property(t => t.DealerBusinessUnitId).HasColumnType("int").HasColumnName(Columns.DealerBusinessUnitId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.DealerId).HasColumnType("int").HasColumnName(Columns.DealerId).IsRequired();
        builder.Property(t => t.BusinessUnitId).HasColumnType("int").HasColumnName(Columns.BusinessUnitId).IsRequired();

        // Each pair links the navigation here to the other side's DealerBusinessUnits collection.
        // Because the keys are required, EF Core defaults these relationships to cascade delete,
        // and HasConstraintName only sets the database constraint's name.
        builder.HasOne(d => d.Dealer).WithMany(p => p.DealerBusinessUnits)
            .HasForeignKey(d => d.DealerId)
            .HasConstraintName("FK_DealerBusinessUnit_Dealer");

        builder.HasOne(d => d.BusinessUnit).WithMany(p => p.DealerBusinessUnits)
            .HasForeignKey(d => d.BusinessUnitId)
            .HasConstraintName("FK_DealerBusinessUnit_BusinessUnit");
    }
}
