/*
 * Maps NotificationRole onto dbo.NotificationRole, joining notifications to roles through required
 * int foreign keys alongside a database-generated int key. Configure sets the table, key and
 * columns, then ties each foreign key to its navigation and to the NotificationRoles collection on
 * Notification and Role.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class NotificationRoleMap : IEntityTypeConfiguration<NotificationRole>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "NotificationRole";
    }

    public readonly struct Columns
    {
        public const string NotificationRoleId = "NotificationRoleId";
        public const string NotificationId = "NotificationId";
        public const string RoleId = "RoleId";
    }

    public void Configure(EntityTypeBuilder<NotificationRole> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(e => e.NotificationRoleId);

        // The identity key is assigned by the database on insert, so a new row holds 0 until it is
        // saved.
        builder.Property(t => t.NotificationRoleId).HasColumnType("int").HasColumnName(Columns.NotificationRoleId).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.NotificationId).HasColumnType("int").HasColumnName(Columns.NotificationId).IsRequired();
        builder.Property(t => t.RoleId).HasColumnType("int").HasColumnName(Columns.RoleId).IsRequired();

        // With a required NotificationId, EF Core's default delete behaviour here is cascade, so
        // deleting a Notification also removes its NotificationRole rows.
        builder.HasOne(d => d.Notification).WithMany(p => p.NotificationRoles)
            .HasForeignKey(d => d.NotificationId)
            .HasConstraintName("FK_NotificationRole_Notification");

        builder.HasOne(d => d.Role).WithMany(p => p.NotificationRoles)
            .HasForeignKey(d => d.RoleId)
            .HasConstraintName("FK_NotificationRole_Role");
    }
}
