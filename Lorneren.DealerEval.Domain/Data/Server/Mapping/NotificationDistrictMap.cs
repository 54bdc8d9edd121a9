/*
 * Maps NotificationDistrict to the dbo.NotificationDistrict table as a link row that pairs one
 * Notification with one District. Both the notification and the district hold a
 * NotificationDistricts collection of these rows. Configure sets a database-generated integer key,
 * two required foreign key columns and the names of their constraints.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class NotificationDistrictMap: IEntityTypeConfiguration<NotificationDistrict>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "NotificationDistrict";
    }

    public readonly struct Columns
    {
        public const string NotificationDistrictId = "NotificationDistrictId";
        public const string NotificationId = "NotificationId";
        public const string DistrictId = "DistrictId";
    }

    public void Configure(EntityTypeBuilder<NotificationDistrict> builder)
    {
        builder.ToTable("NotificationDistrict", "dbo");

        builder.HasKey(e => e.NotificationDistrictId);

        // ValueGeneratedOnAdd lets the database assign NotificationDistrictId on insert, and EF
        // Core reads the new value back during SaveChanges.
        builder.Property(t => t.NotificationDistrictId).HasColumnType("int").HasColumnName("NotificationDistrictId").IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.NotificationId).HasColumnType("int").HasColumnName("NotificationId").IsRequired();
        builder.Property(t => t.DistrictId).HasColumnType("int").HasColumnName("DistrictId").IsRequired();

        // HasConstraintName sets the foreign key name EF Core uses in the schema it generates.
        // Because DistrictId is required and no OnDelete is given, EF Core's convention makes this
        // a cascading delete.
        builder.HasOne(d => d.District).WithMany(p => p.NotificationDistricts)
            .HasForeignKey(d => d.DistrictId)
            .HasConstraintName("FK_NotificationDistrict_District");

        // This relationship is also required with no OnDelete, so by convention deleting a
        // Notification in the model also deletes its district link rows.
        builder.HasOne(d => d.Notification).WithMany(p => p.NotificationDistricts)
            .HasForeignKey(d => d.NotificationId)
            .HasConstraintName("FK_NotificationDistrict_Notification");
    }
}
