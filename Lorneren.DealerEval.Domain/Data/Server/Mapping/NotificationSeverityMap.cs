/*
 * Maps NotificationSeverity onto dbo.NotificationSeverity as a two-column lookup: an int key
 * generated by the database on insert and a required name of at most 100 characters. Names are
 * taken from the nested Table and Columns constants.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class NotificationSeverityMap : IEntityTypeConfiguration<NotificationSeverity>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "NotificationSeverity";
    }

    public readonly struct Columns
    {
        public const string NotificationSeverityId = "NotificationSeverityId";
        public const string NotificationSeverityName = "NotificationSeverityName";
    }

    public void Configure(EntityTypeBuilder<NotificationSeverity> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.NotificationSeverityId);

        builder.Property(t => t.NotificationSeverityId).HasColumnType("int").HasColumnName(Columns.NotificationSeverityId).IsRequired().ValueGeneratedOnAdd();
        // HasMaxLength(100) matches the nvarchar(100) column type, so EF Core's model and the
        // database agree on the limit.
        builder.Property(t => t.NotificationSeverityName).HasColumnType("nvarchar(100)").HasColumnName(Columns.NotificationSeverityName).HasMaxLength(100).IsRequired();
    }
}
