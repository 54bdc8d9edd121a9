/*
 * Maps Notification to the dbo.Notification table. Each notification has a required message, a
 * start and end time, a severity, a business unit and the user account that created it. Configure
 * sets the database-generated key and each column's SQL type. It also defines three required
 * relationships under named constraints, and each related type keeps a collection of
 * notifications.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class NotificationMap: IEntityTypeConfiguration<Notification>
{
    /// <summary>
    /// Constants for code outside Configure. Configure repeats these names as literals, so renaming
    /// a column means editing both places.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "Notification";
    }

    public readonly struct Columns
    {
        public const string NotificationId = "NotificationId";
        public const string Message = "Message";
        public const string StartDateUtc = "StartDateUtc";
        public const string EndDateUtc = "EndDateUtc";
        public const string NotificationSeverityId = "NotificationSeverityId";
        public const string CreatedByUserAccountId = "CreatedByUserAccountId";
        public const string CreatedDateUtc = "CreatedDateUtc";
        public const string BusinessUnitId = "BusinessUnitId";
    }

    public void Configure(EntityTypeBuilder<Notification> builder)
    {
        builder.ToTable("Notification", "dbo");

        builder.HasKey(e => e.NotificationId);

        // The database generates NotificationId on insert. A new Notification keeps its default
        // key value until SaveChanges reads the generated one back.
        builder.Property(t => t.NotificationId).HasColumnType("int").HasColumnName("NotificationId").IsRequired().ValueGeneratedOnAdd();
        // nvarchar(max) puts no length cap on Message, and IsRequired keeps it non-null.
        builder.Property(t => t.Message).HasColumnType("nvarchar(max)").HasColumnName("Message").IsRequired();
        // This mapping only requires both dates; it does not constrain the order of StartDateUtc
        // and EndDateUtc.
        builder.Property(t => t.StartDateUtc).HasColumnType("datetime2").HasColumnName("StartDateUtc").IsRequired();
        builder.Property(t => t.EndDateUtc).HasColumnType("datetime2").HasColumnName("EndDateUtc").IsRequired();
        builder.Property(t => t.NotificationSeverityId).HasColumnType("int").HasColumnName("NotificationSeverityId").IsRequired();
        builder.Property(t => t.CreatedByUserAccountId).HasColumnType("int").HasColumnName("CreatedByUserAccountId").IsRequired();
        builder.Property(t => t.CreatedDateUtc).HasColumnType("datetime2").HasColumnName("CreatedDateUtc").IsRequired();
        builder.Property(t => t.BusinessUnitId).HasColumnType("int").HasColumnName("BusinessUnitId").IsRequired();

        // CreatedByUserAccountId fills the account's CreatedByNotifications collection. The column
        // is required and no OnDelete is set, so EF Core's convention makes the delete cascade.
        builder.HasOne(d => d.CreatedByUserAccount).WithMany(p => p.CreatedByNotifications)
            .HasForeignKey(d => d.CreatedByUserAccountId)
            .HasConstraintName("FK_Notification_CreatedByUserAccount");

        // The constraint name does not follow the navigation's name, and EF Core uses it exactly
        // as written here.
        builder.HasOne(d => d.BusinessUnit).WithMany(p => p.Notifications)
            .HasForeignKey(d => d.BusinessUnitId)
            .HasConstraintName("FK_Notification_NotificationBusinessUnit");

        // NotificationSeverityId links each notification to one severity, whose Notifications
        // collection lists the notifications that use it.
        builder.HasOne(d => d.NotificationSeverity).WithMany(p => p.Notifications)
            .HasForeignKey(d => d.NotificationSeverityId)
            .HasConstraintName("FK_Notification_NotificationSeverity");
    }
}
