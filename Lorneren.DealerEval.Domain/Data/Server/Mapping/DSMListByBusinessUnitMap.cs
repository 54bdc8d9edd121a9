/*
 * Maps a read-only entity onto the dbo.DSMListByBusinessUnit database view with Entity Framework
 * Core, binding each property to a view column with its SQL type, length and nullability.
 * Configure reads its view name, schema and column names from the nested Columns and Table
 * constant holders, so all the names this mapping depends on sit in one place. The entity has no
 * key, so the mapping only supports reading rows from the view. Each user row carries zone and
 * district details plus dealer counts: total, compliant, not compliant, no record and override.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DSMListByBusinessUnitMap : IEntityTypeConfiguration<DSMListByBusinessUnit>
{
    /// <summary>
    /// Runs while the model is built, not on each query. Any change here must still match the
    /// view's real columns, because a view is not created or altered by migrations.
    /// </summary>
    public void Configure(EntityTypeBuilder<DSMListByBusinessUnit> builder)
    {
        // Mapping to a view rather than a table keeps migrations from creating or changing this
        // object, so it must already exist under this schema and name.
        builder.ToView(Table.Name, Table.Schema);
        // A keyless entity is never change-tracked and cannot be inserted, updated or deleted
        // through SaveChanges. It also cannot be looked up with Find, and duplicate rows from the
        // view come back as separate results.
        builder.HasNoKey();

        //UserAccountId
        builder.Property(t => t.UserAccountId)
            .HasColumnName(Columns.UserAccountId)
            .HasColumnType("int")
            .IsRequired();   

        //FirstName
        builder.Property(t => t.FirstName)
            .HasColumnName(Columns.FirstName)
            .HasColumnType("nvarchar(250)")
            .HasMaxLength(250);   

        //LastName
        builder.Property(t => t.LastName)
            .HasColumnName(Columns.LastName)
            .HasColumnType("nvarchar(250)")
            .HasMaxLength(250);   

        //EmailAddress
        builder.Property(t => t.EmailAddress)
            .HasColumnName(Columns.EmailAddress)
            .HasColumnType("nvarchar(500)")
            .HasMaxLength(500);   

        //EffectiveRoleId
        builder.Property(t => t.EffectiveRoleId)
            .HasColumnName(Columns.EffectiveRoleId)
            .HasColumnType("int");   

        //ZoneId
        builder.Property(t => t.ZoneId)
            .HasColumnName(Columns.ZoneId)
            .HasColumnType("int");   

        //ZoneName
        builder.Property(t => t.ZoneName)
            .HasColumnName(Columns.ZoneName)
            .HasColumnType("nvarchar(100)")
            .HasMaxLength(100);   

        //DistrictId
        builder.Property(t => t.DistrictId)
            .HasColumnName(Columns.DistrictId)
            .HasColumnType("int");   

        //DistrictName
        builder.Property(t => t.DistrictName)
            .HasColumnName(Columns.DistrictName)
            .HasColumnType("nvarchar(250)")
            .HasMaxLength(250);   

        //IsActive
        builder.Property(t => t.IsActive)
            .HasColumnName(Columns.IsActive)
            .HasColumnType("bit")
            .IsRequired();   

        //Auth0Id
        builder.Property(t => t.Auth0Id)
            .HasColumnName(Columns.Auth0Id)
            .HasColumnType("nvarchar(250)")
            .HasMaxLength(250)
            .IsRequired();   

        //IsVerified
        builder.Property(t => t.IsVerified)
            .HasColumnName(Columns.IsVerified)
            .HasColumnType("bit")
            .IsRequired();   

        //LastLogin
        builder.Property(t => t.LastLogin)
            .HasColumnName(Columns.LastLogin)
            .HasColumnType("datetime2");   

        //BusinessUnitId
        builder.Property(t => t.BusinessUnitId)
            .HasColumnName(Columns.BusinessUnitId)
            .HasColumnType("int")
            .IsRequired();   

        //TotalDealers
        builder.Property(t => t.TotalDealers)
            .HasColumnName(Columns.TotalDealers)
            .HasColumnType("int")
            .IsRequired();   

        //Compliant
        builder.Property(t => t.Compliant)
            .HasColumnName(Columns.Compliant)
            .HasColumnType("int")
            .IsRequired();   

        //NotCompliant
        builder.Property(t => t.NotCompliant)
            .HasColumnName(Columns.NotCompliant)
            .HasColumnType("int")
            .IsRequired();   

        //NoRecord
        builder.Property(t => t.NoRecord)
            .HasColumnName(Columns.NoRecord)
            .HasColumnType("int")
            .IsRequired();   

        //Override
        builder.Property(t => t.Override)
            .HasColumnName(Columns.Override)
            .HasColumnType("int")
            .IsRequired();   

    }

    /// <summary>
    /// Column names used by Configure; each must equal the view's column name exactly, or queries
    /// fail when the SQL runs.
    /// </summary>
    public readonly struct Columns
    {
        /// <summary>
        /// UserAccountId is required here but is not a key, so several rows for the same user are
        /// not merged.
        /// </summary>
        public const string UserAccountId = "UserAccountId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string EmailAddress = "EmailAddress";
        public const string EffectiveRoleId = "EffectiveRoleId";
        public const string ZoneId = "ZoneId";
        public const string ZoneName = "ZoneName";
        public const string DistrictId = "DistrictId";
        public const string DistrictName = "DistrictName";
        /// <summary>
        /// IsActive and IsVerified map to bit columns and are required, so the view is expected to
        /// return a value in every row.
        /// </summary>
        public const string IsActive = "IsActive";
        public const string Auth0Id = "Auth0Id";
        public const string IsVerified = "IsVerified";
        public const string LastLogin = "LastLogin";
        public const string BusinessUnitId = "BusinessUnitId";
        /// <summary>
        /// TotalDealers and the four counts after it are all required int columns, so the view is
        /// expected to return a number, not NULL, in each of them.
        /// </summary>
        public const string TotalDealers = "TotalDealers";
        public const string Compliant = "Compliant";
        public const string NotCompliant = "NotCompliant";
        public const string NoRecord = "NoRecord";
        public const string Override = "Override";
    }

    /// <summary>
    /// Schema and view name passed to ToView in Configure.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "DSMListByBusinessUnit";
    }
}
