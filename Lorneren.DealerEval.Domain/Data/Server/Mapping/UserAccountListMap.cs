/*
 * Maps a read-only, flattened projection of user accounts from the dbo.UserAccountList view. Each
 * row combines account fields with zone, district, business unit and role data. The type has no
 * key, so EF Core can query it but does not track the rows or save changes to them.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountListMap : IEntityTypeConfiguration<UserAccountList>
{
    public void Configure(EntityTypeBuilder<UserAccountList> builder)
    {
        // ToView points queries at an existing view. EF Core migrations do not create or alter a
        // view, so its definition must supply every column named below.
        builder.ToView(Table.Name, Table.Schema);
        // Without a key, a row cannot be looked up by id or attached for update. Two identical
        // rows come back as separate objects.
        builder.HasNoKey();
        builder.Property(t => t.UserAccountId).HasColumnName(Columns.UserAccountId).IsRequired().HasColumnType("int");
        builder.Property(t => t.Auth0Id).HasColumnName(Columns.Auth0Id).HasMaxLength(250).IsRequired().HasColumnType("nvarchar(250)");
        builder.Property(t => t.FirstName).HasColumnName(Columns.FirstName).HasMaxLength(250).HasColumnType("nvarchar(250)");
        builder.Property(t => t.LastName).HasColumnName(Columns.LastName).HasMaxLength(250).HasColumnType("nvarchar(250)");
        builder.Property(t => t.EmailAddress).HasColumnName(Columns.EmailAddress).HasMaxLength(500).HasColumnType("nvarchar(500)");
        builder.Property(t => t.ZoneId).HasColumnName(Columns.ZoneId).HasColumnType("int");
        builder.Property(t => t.ZoneName).HasColumnName(Columns.ZoneName).HasMaxLength(100).HasColumnType("nvarchar(100)");
        builder.Property(t => t.DistrictId).HasColumnName(Columns.DistrictId).HasColumnType("int");
        builder.Property(t => t.DistrictName).HasColumnName(Columns.DistrictName).HasMaxLength(250).HasColumnType("nvarchar(250)");
        builder.Property(t => t.IsActive).HasColumnName(Columns.IsActive).IsRequired().HasColumnType("bit");
        builder.Property(t => t.IsVerified).HasColumnName(Columns.IsVerified).IsRequired().HasColumnType("bit");
        // Business units and roles arrive as plain strings of up to 4000 characters each, with ids
        // and names in separate columns. This mapping does not split them into related entities.
        builder.Property(t => t.BusinessUnitIds).HasColumnName(Columns.BusinessUnitIds).HasMaxLength(4000).HasColumnType("nvarchar(4000)");
        builder.Property(t => t.BusinessUnits).HasColumnName(Columns.BusinessUnits).HasMaxLength(4000).HasColumnType("nvarchar(4000)");
        builder.Property(t => t.RoleIds).HasColumnName(Columns.RoleIds).HasMaxLength(4000).HasColumnType("nvarchar(4000)");
        builder.Property(t => t.Roles).HasColumnName(Columns.Roles).HasMaxLength(4000).HasColumnType("nvarchar(4000)");
    }

    /// <summary>
    /// These constants mirror every property mapped above. Renaming a view column means changing
    /// its constant here rather than the Configure call.
    /// </summary>
    public readonly struct Columns
    {
        public const string UserAccountId = "UserAccountId";
        public const string Auth0Id = "Auth0Id";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string EmailAddress = "EmailAddress";
        public const string ZoneId = "ZoneId";
        public const string ZoneName = "ZoneName";
        public const string DistrictId = "DistrictId";
        public const string DistrictName = "DistrictName";
        public const string IsActive = "IsActive";
        public const string IsVerified = "IsVerified";
        public const string BusinessUnitIds = "BusinessUnitIds";
        public const string BusinessUnits = "BusinessUnits";
        public const string RoleIds = "RoleIds";
        public const string Roles = "Roles";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccountList";
    }
}
