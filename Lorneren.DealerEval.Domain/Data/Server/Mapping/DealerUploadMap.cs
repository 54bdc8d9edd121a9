/*
 * Maps the DealerUpload entity onto the stage.DealerUpload table, whose columns mirror many of the
 * dealer columns. Unlike the dealer mapping, it sets no relationships and marks only the key and
 * SessionId as required, so rows with missing fields can still be stored. Columns and Table expose
 * the same names as constants.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DealerUploadMap : IEntityTypeConfiguration<DealerUpload>
{
    public void Configure(EntityTypeBuilder<DealerUpload> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.DealerUploadId);

        // DealerUploadId is a key generated by the database on insert; SessionId is a required
        // uniqueidentifier that every row must carry.
        builder.Property(t => t.DealerUploadId).IsRequired().HasColumnName("DealerUploadId").HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.SessionId).IsRequired().HasColumnName("SessionId").HasColumnType("uniqueidentifier");
        builder.Property(t => t.DealerNumber).HasMaxLength(20).HasColumnName("DealerNumber").HasColumnType("nvarchar(20)");
        builder.Property(t => t.DealerName).HasMaxLength(250).HasColumnName("DealerName").HasColumnType("nvarchar(250)");
        builder.Property(t => t.Level).HasColumnName("Level").HasColumnType("int");
        // Sales and Dbm zone districts are kept here as 2-character text rather than the int
        // district ids the dealer table uses, so no foreign key links these rows to District rows.
        builder.Property(t => t.SalesZoneDistrict).HasMaxLength(2).HasColumnName("SalesZoneDistrict").HasColumnType("nvarchar(2)");
        builder.Property(t => t.DbmZoneDistrict).HasMaxLength(2).HasColumnName("DbmZoneDistrict").HasColumnType("nvarchar(2)");
        builder.Property(t => t.BusinessUnits).HasMaxLength(100).HasColumnName("BusinessUnits").HasColumnType("nvarchar(100)");
        builder.Property(t => t.Address).HasMaxLength(250).HasColumnName("Address").HasColumnType("nvarchar(250)");
        builder.Property(t => t.City).HasMaxLength(250).HasColumnName("City").HasColumnType("nvarchar(250)");
        // State allows 10 characters, wider than the 2 on the dealer table.
        builder.Property(t => t.State).HasMaxLength(10).HasColumnName("State").HasColumnType("nvarchar(10)");
        builder.Property(t => t.PostalCode).HasMaxLength(20).HasColumnName("PostalCode").HasColumnType("nvarchar(20)");
        builder.Property(t => t.PrincipalName).HasMaxLength(100).HasColumnName("PrincipalName").HasColumnType("nvarchar(100)");
        builder.Property(t => t.EmailAddress).HasMaxLength(250).HasColumnName("EmailAddress").HasColumnType("nvarchar(250)");
        builder.Property(t => t.PhoneNumber).HasMaxLength(20).HasColumnName("PhoneNumber").HasColumnType("nvarchar(20)");
        builder.Property(t => t.Url).HasMaxLength(2048).HasColumnName("Url").HasColumnType("nvarchar(2048)");
    }

    /// <summary>
    /// Configure passes literals rather than these constants, so keep both in step.
    /// </summary>
    public readonly struct Columns
    {       
        public const string DealerUploadId = "DealerUploadId";
        public const string SessionId = "SessionId";
        public const string DealerNumber = "DealerNumber";
        public const string DealerName = "DealerName";
        public const string Level = "Level";
        public const string SalesZoneDistrict = "SalesZoneDistrict";
        public const string DbmZoneDistrict = "DbmZoneDistrict";
        public const string BusinessUnits = "BusinessUnits";
        public const string Address = "Address";
        public const string City = "City";
        public const string State = "State";
        public const string PostalCode = "PostalCode";
        public const string PrincipalName = "PrincipalName";
        public const string EmailAddress = "EmailAddress";
        public const string PhoneNumber = "PhoneNumber";
        public const string Url = "Url";
    }
    public readonly struct Table
    {
        /// <summary>
        /// Staging rows live in the stage schema, separate from the dbo tables.
        /// </summary>
        public const string Schema = "stage";
        public const string Name = "DealerUpload";
    }
}
