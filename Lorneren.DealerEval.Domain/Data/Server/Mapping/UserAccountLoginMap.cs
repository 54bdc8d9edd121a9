/*
 * Maps login attempt records to dbo.UserAccountLogin, with one row per attempt holding its time,
 * outcome and an optional error message. Each row belongs to one user account and one login type.
 * Both user accounts and login types expose their rows through collection navigations.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountLoginMap : IEntityTypeConfiguration<UserAccountLogin>
{
    public void Configure(EntityTypeBuilder<UserAccountLogin> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.UserAccountLoginId);
        builder.Property(t => t.UserAccountLoginId).HasColumnName(Columns.UserAccountLoginId).IsRequired().HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.Timestamp).HasColumnName(Columns.Timestamp).IsRequired().HasColumnType("datetime2");
        builder.Property(t => t.UserAccountId).HasColumnName(Columns.UserAccountId).IsRequired().HasColumnType("int");
        // HasDefaultValue(1) sets a database default. EF Core leaves the column out of the insert
        // while the property still holds the int default of 0, so such a row is stored with type
        // 1, and 0 cannot be saved this way.
        builder.Property(t => t.UserAccountLoginTypeId).HasColumnName(Columns.UserAccountLoginTypeId).IsRequired().HasColumnType("int").HasDefaultValue(1);
        builder.Property(t => t.WasSuccessful).HasColumnName(Columns.WasSuccessful).IsRequired().HasColumnType("bit");
        // nvarchar(max) leaves error text unbounded, unlike the length-limited text columns in the
        // other maps.
        builder.Property(t => t.ErrorMessage).HasColumnName(Columns.ErrorMessage).HasColumnType("nvarchar(max)");

        builder.HasOne(t => t.UserAccount).WithMany(t => t.LoginHistories).HasForeignKey(d => d.UserAccountId).HasConstraintName("FK_UserAccountLogin_UserAccount");
        builder.HasOne(t => t.UserAccountLoginType).WithMany(t => t.UserAccountLogins).HasForeignKey(d => d.UserAccountLoginTypeId).HasConstraintName("FK_UserAccountLogin_UserAccountLoginType");
    }

    public readonly struct Columns
    {
        public const string UserAccountLoginId = "UserAccountLoginId";
        public const string Timestamp = "Timestamp";
        public const string UserAccountId = "UserAccountId";
        public const string UserAccountLoginTypeId = "UserAccountLoginTypeId";
        public const string WasSuccessful = "WasSuccessful";
        public const string ErrorMessage = "ErrorMessage";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccountLogin";
    }
}
