/*
 * Maps the Dealer entity onto the dbo.Dealer table for Entity Framework Core. Configure sets the
 * key and gives each column its name, SQL Server type, length and required flag. It also adds a
 * database default for the update timestamp and two foreign keys into districts. The nested
 * Columns and Table structs hold the same names as constants, so other code can refer to them
 * without string literals.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class DealerMap : IEntityTypeConfiguration<Entities.Dealer>
{
    public void Configure(EntityTypeBuilder<Entities.Dealer> builder)
    {
        // Name and schema come from the nested Table struct, so moving the table means editing
        // only those two constants.
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.DealerId);

        // DealerId is the primary key, an int marked ValueGeneratedOnAdd, so the database assigns
        // it on insert and EF reads the value back after saving.
        builder.Property(t => t.DealerId)
            .IsRequired()
            .HasColumnName("DealerId")
            .HasColumnType("int")
            .ValueGeneratedOnAdd();
            ;
        // Both district ids are required ints; with the relationships at the end, they tie every
        // dealer to one sales district and one Dbm district.
        builder.Property(t => t.SalesDistrictId)
            .IsRequired()
            .HasColumnName("SalesDistrictId")
            .HasColumnType("int")
            ;
        builder.Property(t => t.DbmDistrictId)
            .IsRequired()
            .HasColumnName("DbmDistrictId")
            .HasColumnType("int")
            ;
        // HasMaxLength and HasColumnType repeat the same length, and the two should be kept equal,
        // since the column type is what the database is created with.
        builder.Property(t => t.DealerNumber)
            .IsRequired()
            .HasMaxLength(20)
            .HasColumnName("DealerNumber")
            .HasColumnType("nvarchar(20)")
            ;
        builder.Property(t => t.DealerName)
            .IsRequired()
            .HasMaxLength(250)
            .HasColumnName("DealerName")
            .HasColumnType("nvarchar(250)")
            ;
        // Level has no IsRequired call, so whether it accepts null follows the entity property's
        // type.
        builder.Property(t => t.Level)
            .HasColumnName("Level")
            .HasColumnType("int")
            ;
        builder.Property(t => t.Address)
            .HasMaxLength(250)
            .HasColumnName("Address")
            .HasColumnType("nvarchar(250)")
            ;
        builder.Property(t => t.City)
            .HasMaxLength(250)
            .HasColumnName("City")
            .HasColumnType("nvarchar(250)")
            ;
        // State holds at most 2 characters, while the staging table allows 10, so a 5-character
        // staged value fits there but not here.
        builder.Property(t => t.State)
            .HasMaxLength(2)
            .HasColumnName("State")
            .HasColumnType("nvarchar(2)")
            ;
        builder.Property(t => t.PostalCode)
            .HasMaxLength(20)
            .HasColumnName("PostalCode")
            .HasColumnType("nvarchar(20)")
            ;
        builder.Property(t => t.Url)
            .HasMaxLength(2048)
            .HasColumnName("Url")
            .HasColumnType("nvarchar(2048)")
            ;
        builder.Property(t => t.PhotoLargeUrl)
            .HasMaxLength(2048)
            .HasColumnName("PhotoLargeUrl")
            .HasColumnType("nvarchar(2048)")
            ;
        // Small photo content is stored as unbounded nvarchar(max) text rather than binary, next
        // to its content type, file name and bigint size.
        builder.Property(t => t.PhotoSmallContent)
            .HasColumnName("PhotoSmallContent")
            .HasColumnType("nvarchar(max)")
            ;
        builder.Property(t => t.PhotoSmallContentType)
            .HasMaxLength(100)
            .HasColumnName("PhotoSmallContentType")
            .HasColumnType("nvarchar(100)")
            ;
        builder.Property(t => t.PhotoSmallFileName)
            .HasMaxLength(500)
            .HasColumnName("PhotoSmallFileName")
            .HasColumnType("nvarchar(500)")
            ;
        builder.Property(t => t.PhotoSmallSize)
            .HasColumnName("PhotoSmallSize")
            .HasColumnType("bigint")
            ;
        builder.Property(t => t.PhotoSmallUrl)
            .HasMaxLength(2048)
            .HasColumnName("PhotoSmallUrl")
            .HasColumnType("nvarchar(2048)")
            ;
        builder.Property(t => t.PrincipalName)
            .HasMaxLength(100)
            .HasColumnName("PrincipalName")
            .HasColumnType("nvarchar(100)")
            ;
        builder.Property(t => t.EmailAddress)
            .HasMaxLength(250)
            .HasColumnName("EmailAddress")
            .HasColumnType("nvarchar(250)")
            ;
        builder.Property(t => t.PhoneNumber)
            .HasMaxLength(20)
            .HasColumnName("PhoneNumber")
            .HasColumnType("nvarchar(20)")
            ;
        // The sysutcdatetime() default fills the column only when an insert leaves it out, which
        // EF does while the property still holds DateTime's default value; nothing here refreshes
        // it on update.
        builder.Property(t => t.UpdatedDateUtc)
            .IsRequired()
            .HasColumnName("UpdatedDateUtc")
            .HasColumnType("datetime2")
            .HasDefaultValueSql("(sysutcdatetime())")
            ;

        // The two district links are mapped as separate relationships, each paired with its own
        // inverse collection and its own named foreign-key constraint.
        builder
            .HasOne(t => t.DbmDistrict)
            .WithMany(t => t.DbmDealers)
            .HasForeignKey(d => d.DbmDistrictId)
            .HasConstraintName("FK_Dealer_DbmDistrict");
        builder
            .HasOne(t => t.SalesDistrict)
            .WithMany(t => t.SalesDealers)
            .HasForeignKey(d => d.SalesDistrictId)
            .HasConstraintName("FK_Dealer_SalesDistrict");
    }

    /// <summary>
    /// Column names as constants matching the literals passed to HasColumnName above; Configure
    /// uses the literals, not these constants, so renaming a column means changing both.
    /// </summary>
    public readonly struct Columns
    {       
        public const string DealerId = "DealerId";
        public const string SalesDistrictId = "SalesDistrictId";
        public const string DbmDistrictId = "DbmDistrictId";
        public const string DealerNumber = "DealerNumber";
        public const string DealerName = "DealerName";
        public const string Level = "Level";
        public const string Address = "Address";
        public const string City = "City";
        public const string State = "State";
        public const string PostalCode = "PostalCode";
        public const string Url = "Url";
        public const string PhotoLargeUrl = "PhotoLargeUrl";
        public const string PhotoSmallContent = "PhotoSmallContent";
        public const string PhotoSmallContentType = "PhotoSmallContentType";
        public const string PhotoSmallFileName = "PhotoSmallFileName";
        public const string PhotoSmallSize = "PhotoSmallSize";
        public const string PhotoSmallUrl = "PhotoSmallUrl";
        public const string PrincipalName = "PrincipalName";
        public const string EmailAddress = "EmailAddress";
        public const string PhoneNumber = "PhoneNumber";
        public const string UpdatedDateUtc = "UpdatedDateUtc";
    }
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "Dealer";
    }
}
