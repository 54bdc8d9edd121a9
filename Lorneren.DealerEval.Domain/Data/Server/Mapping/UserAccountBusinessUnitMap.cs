/*
 * Maps the rows that link user accounts to business units onto dbo.UserAccountBusinessUnit. Each
 * row has its own generated key plus two required foreign keys. Each foreign key is tied to a
 * navigation on both ends, so a BusinessUnit and a UserAccount each reach their link rows through
 * UserAccountBusinessUnits.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountBusinessUnitMap : IEntityTypeConfiguration<UserAccountBusinessUnit>
{
    public void Configure(EntityTypeBuilder<UserAccountBusinessUnit> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        // The key is a surrogate id rather than the pair of foreign keys. Nothing in this mapping
        // stops the same user and business unit from being linked twice, for example two rows that
        // both hold user 5 and unit 3.
        builder.HasKey(t => t.UserAccountBusinessUnitId);
        builder.Property(t => t.UserAccountBusinessUnitId).HasColumnName(Columns.UserAccountBusinessUnitId).IsRequired().HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.UserAccountId).HasColumnName(Columns.UserAccountId).IsRequired().HasColumnType("int");
        builder.Property(t => t.BusinessUnitId).HasColumnName(Columns.BusinessUnitId).IsRequired().HasColumnType("int");

        builder.HasOne(t => t.BusinessUnit).WithMany(t => t.UserAccountBusinessUnits).HasForeignKey(d => d.BusinessUnitId).HasConstraintName("FK_UserAccountBusinessUnit_BusinessUnit");
        builder.HasOne(t => t.UserAccount).WithMany(t => t.UserAccountBusinessUnits).HasForeignKey(d => d.UserAccountId).HasConstraintName("FK_UserAccountBusinessUnit_UserAccount");
    }

    public readonly struct Columns
    {
        public const string UserAccountBusinessUnitId = "UserAccountBusinessUnitId";
        public const string UserAccountId = "UserAccountId";
        public const string BusinessUnitId = "BusinessUnitId";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccountBusinessUnit";
    }
}
