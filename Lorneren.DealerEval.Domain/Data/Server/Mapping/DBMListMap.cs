/*
 * Maps the keyless DBMList type onto the dbo.DBMList view, with the same user account, zone, login
 * and dealer count columns as DBMListByBusinessUnitMap, except that business units arrive as one
 * BusinessUnitIds string instead of a single int id. Configure sets the view and keyless status,
 * then each column's SQL type and string length, reading names from the nested Columns and Table
 * constants. Rows are query results only.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DBMListMap : IEntityTypeConfiguration<DBMList>
{
    public void Configure(EntityTypeBuilder<DBMList> builder)
    {
        builder.ToView(Table.Name, Table.Schema);
        // Without a key, EF Core neither tracks these rows nor saves changes to them, and
        // identical rows come back as separate objects.
        builder.HasNoKey();

        builder.Property(t => t.UserAccountId).HasColumnName(Columns.UserAccountId).HasColumnType("int").IsRequired();
        builder.Property(t => t.FirstName).HasColumnName(Columns.FirstName).HasColumnType("nvarchar(250)").HasMaxLength(250).IsRequired();
        builder.Property(t => t.LastName).HasColumnName(Columns.LastName).HasColumnType("nvarchar(250)").HasMaxLength(250).IsRequired();
        builder.Property(t => t.EmailAddress).HasColumnName(Columns.EmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500).IsRequired();
        builder.Property(t => t.ZoneId).HasColumnName(Columns.ZoneId).HasColumnType("int").IsRequired();
        builder.Property(t => t.ZoneName).HasColumnName(Columns.ZoneName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        builder.Property(t => t.IsActive).HasColumnName(Columns.IsActive).HasColumnType("bit").IsRequired();
        builder.Property(t => t.Auth0Id).HasColumnName(Columns.Auth0Id).HasColumnType("nvarchar(250)").HasMaxLength(250).IsRequired();
        builder.Property(t => t.IsVerified).HasColumnName(Columns.IsVerified).HasColumnType("bit").IsRequired();
        builder.Property(t => t.LastLogin).HasColumnName(Columns.LastLogin).HasColumnType("datetime2");
        // BusinessUnitIds is plain text of up to 4000 characters with no relationship configured,
        // so any splitting or matching against BusinessUnit happens outside this mapping.
        builder.Property(t => t.BusinessUnitIds).HasColumnName(Columns.BusinessUnitIds).HasColumnType("nvarchar(4000)").HasMaxLength(4000);
        // These five counts and LastLogin omit IsRequired, so their nullability follows the
        // entity's property types.
        builder.Property(t => t.TotalDealers).HasColumnName(Columns.TotalDealers).HasColumnType("int");
        builder.Property(t => t.Compliant).HasColumnName(Columns.Compliant).HasColumnType("int");
        builder.Property(t => t.NotCompliant).HasColumnName(Columns.NotCompliant).HasColumnType("int");
        builder.Property(t => t.NoRecord).HasColumnName(Columns.NoRecord).HasColumnType("int");
        builder.Property(t => t.Override).HasColumnName(Columns.Override).HasColumnType("int");
    }

    /// <summary>
    /// Values must equal the view's column names; EF Core finds a wrong one only when a query
    /// executes.
    /// </summary>
    public readonly struct Columns
    {
        public const string UserAccountId = "UserAccountId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string EmailAddress = "EmailAddress";
        public const string ZoneId = "ZoneId";
        public const string ZoneName = "ZoneName";
        public const string IsActive = "IsActive";
        public const string Auth0Id = "Auth0Id";
        public const string IsVerified = "IsVerified";
        public const string LastLogin = "LastLogin";
        public const string BusinessUnitIds = "BusinessUnitIds";
        public const string TotalDealers = "TotalDealers";
        public const string Compliant = "Compliant";
        public const string NotCompliant = "NotCompliant";
        public const string NoRecord = "NoRecord";
        public const string Override = "Override";
    }

    /// <summary>
    /// Used with ToView, so migrations leave this view alone and it must already exist in the dbo
    /// schema.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "DBMList";
    }
}
