/*
 * Configures the Entity Framework Core mapping of the UserAccount entity to the dbo.UserAccount
 * table, naming each column and its SQL Server type and setting the key, defaults and
 * relationships. Table and column names live in the nested Table and Columns constant structs, so
 * the mapping and other code can share one spelling. The relationships to District and Zone are
 * declared here, from the user account side.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountMap : IEntityTypeConfiguration<UserAccount>
{
    public void Configure(EntityTypeBuilder<UserAccount> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        builder.HasKey(t => t.UserAccountId);
        // The key is an int that the database generates on insert, so new entities should leave it
        // unset.
        builder.Property(t => t.UserAccountId).IsRequired().HasColumnName(Columns.UserAccountId).HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.FirstName).HasColumnName(Columns.FirstName).HasColumnType("nvarchar(250)").HasMaxLength(250);
        builder.Property(t => t.LastName).HasColumnName(Columns.LastName).HasColumnType("nvarchar(250)").HasMaxLength(250);
        builder.Property(t => t.EmailAddress).HasColumnName(Columns.EmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500);
        // ZoneId and DistrictId are not marked IsRequired here; whether they may be null follows
        // from their CLR types.
        builder.Property(t => t.ZoneId).HasColumnName(Columns.ZoneId).HasColumnType("int");
        builder.Property(t => t.DistrictId).HasColumnName(Columns.DistrictId).HasColumnType("int");
        // IsActive defaults to true and IsVerified to false at the database level when an insert
        // supplies no value.
        builder.Property(t => t.IsActive).IsRequired().HasColumnName(Columns.IsActive).HasColumnType("bit").HasDefaultValue(true);
        // Auth0Id is the only required text column; the name and email columns are not marked
        // required.
        builder.Property(t => t.Auth0Id).IsRequired().HasColumnName(Columns.Auth0Id).HasColumnType("nvarchar(250)").HasMaxLength(250);
        builder.Property(t => t.IsVerified).IsRequired().HasColumnName(Columns.IsVerified).HasColumnType("bit").HasDefaultValue(false);
        
        #region Foreign Keys
        // Each user links to at most one district and one zone, and each of those holds a
        // UserAccounts collection; the calls also set the foreign key constraint names.
        builder.HasOne(t => t.District).WithMany(t => t.UserAccounts).HasForeignKey(d => d.DistrictId).HasConstraintName("FK_UserAccount_District");
        builder.HasOne(t => t.Zone).WithMany(t => t.UserAccounts).HasForeignKey(d => d.ZoneId).HasConstraintName("FK_UserAccount_Zone");
        #endregion
    }

    /// <summary>
    /// Holds the schema and table name passed to ToTable.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccount";
    }
    
    /// <summary>
    /// Holds the column names passed to HasColumnName; each equals its property name.
    /// </summary>
    public readonly struct Columns
    {
        public const string UserAccountId = "UserAccountId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string EmailAddress = "EmailAddress";
        public const string ZoneId = "ZoneId";
        public const string DistrictId = "DistrictId";
        public const string IsActive = "IsActive";
        public const string Auth0Id = "Auth0Id";
        public const string IsVerified = "IsVerified";
    }
}
