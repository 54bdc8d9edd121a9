/*
 * Maps the lookup table of login types, dbo.UserAccountLoginType, with a database-generated int
 * key and a name of at most 50 characters. UserAccountLoginMap points its UserAccountLoginTypeId
 * foreign key at this key.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountLoginTypeMap : IEntityTypeConfiguration<UserAccountLoginType>
{
    public void Configure(EntityTypeBuilder<UserAccountLoginType> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.UserAccountLoginTypeId);
        // UserAccountLoginMap defaults the login type to 1, so a row with id 1 must exist here.
        // Otherwise inserts that rely on that default fail the foreign key.
        builder.Property(t => t.UserAccountLoginTypeId).HasColumnName(Columns.UserAccountLoginTypeId).IsRequired().HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.UserAccountLoginTypeName).HasColumnName(Columns.UserAccountLoginTypeName).HasMaxLength(50).HasColumnType("nvarchar(50)");
    }

    public readonly struct Columns
    {
        public const string UserAccountLoginTypeId = "UserAccountLoginTypeId";
        public const string UserAccountLoginTypeName = "UserAccountLoginTypeName";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccountLoginType";
    }
}
