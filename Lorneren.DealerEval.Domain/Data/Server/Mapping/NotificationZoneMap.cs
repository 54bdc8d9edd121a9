/*
 * Maps NotificationZone onto dbo.NotificationZone, pairing a notification with a zone through two
 * required int foreign keys beside its own database-generated int key. Configure sets the table,
 * key and columns, then links each foreign key to its navigation and to the NotificationZones
 * collection on Notification and Zone.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class NotificationZoneMap : IEntityTypeConfiguration<NotificationZone>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "NotificationZone";
    }

    public readonly struct Columns
    {
        public const string NotificationZoneId = "NotificationZoneId";
        public const string NotificationId = "NotificationId";
        public const string ZoneId = "ZoneId";
    }

    public void Configure(EntityTypeBuilder<NotificationZone> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(e => e.NotificationZoneId);

        // A new row keeps key 0 until the database assigns it on save.
        builder.Property(t => t.NotificationZoneId).HasColumnType("int").HasColumnName(Columns.NotificationZoneId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.NotificationId).HasColumnType("int").HasColumnName(Columns.NotificationId).IsRequired();
        builder.Property(t => t.ZoneId).HasColumnType("int").HasColumnName(Columns.ZoneId).IsRequired();

        builder.HasOne(d => d.Notification).WithMany(p => p.NotificationZones)
            .HasForeignKey(d => d.NotificationId)
            .HasConstraintName("FK_NotificationZone_Notification");

        // Both foreign keys are required, so EF Core defaults each relationship to cascade delete;
        // removing a Zone removes its NotificationZone rows.
        builder.HasOne(d => d.Zone).WithMany(p => p.NotificationZones)
            .HasForeignKey(d => d.ZoneId)
            .HasConstraintName("FK_NotificationZone_Zone");
    }
}
