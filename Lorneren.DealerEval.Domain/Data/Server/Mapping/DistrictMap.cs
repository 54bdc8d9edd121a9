/*
 * Maps District onto dbo.District with a database-generated int key, a required ZoneId and an
 * optional DistrictName of up to 250 characters. ZoneId is the foreign key of a required link from
 * each district to its zone, whose Districts collection is the inverse.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DistrictMap : IEntityTypeConfiguration<District>
{
    public void Configure(EntityTypeBuilder<District> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.DistrictId);

        builder.Property(t => t.DistrictId)
            .IsRequired()
            .HasColumnName("DistrictId")
            .HasColumnType("int")
            .ValueGeneratedOnAdd();
            ;
        builder.Property(t => t.ZoneId)
            .IsRequired()
            .HasColumnName("ZoneId")
            .HasColumnType("int")
            ;
        builder.Property(t => t.DistrictName)
            .HasMaxLength(250)
            .HasColumnName("DistrictName")
            .HasColumnType("nvarchar(250)")
            ;

        // The constraint name is set explicitly, so the database gets FK_District_Zone rather than
        // a name EF would generate.
        builder
            .HasOne(t => t.Zone)
            .WithMany(t => t.Districts)
            .HasForeignKey(d => d.ZoneId)
            .HasConstraintName("FK_District_Zone");
    }

    /// <summary>
    /// Configure uses literals, not these constants, so a rename needs both.
    /// </summary>
    public readonly struct Columns
    {       
        public const string DistrictId = "DistrictId";
        public const string ZoneId = "ZoneId";
        public const string DistrictName = "DistrictName";
    }
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "District";
    }
}
