/*
 * Maps the UserAccountRole entity to dbo.UserAccountRole as a link between user accounts and
 * roles: each row joins one required UserAccountId to one required RoleId under its own identity
 * key. Table and column names come from the nested constant structs.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class UserAccountRoleMap : IEntityTypeConfiguration<UserAccountRole>
{
    public void Configure(EntityTypeBuilder<UserAccountRole> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        // The surrogate key UserAccountRoleId is generated by the database on insert, so new rows
        // should leave it unset.
        builder.HasKey(t => t.UserAccountRoleId);
        builder.Property(t => t.UserAccountRoleId).IsRequired().HasColumnName(Columns.UserAccountRoleId).HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.UserAccountId).IsRequired().HasColumnName(Columns.UserAccountId).HasColumnType("int");
        builder.Property(t => t.RoleId).IsRequired().HasColumnName(Columns.RoleId).HasColumnType("int");
        
        #region Foreign Keys
        // Role and UserAccount each expose a UserAccountRoles collection, so this entity gives a
        // many-to-many link between users and roles.
        builder.HasOne(t => t.Role).WithMany(t => t.UserAccountRoles).HasForeignKey(d => d.RoleId).HasConstraintName("FK_UserAccountRole_Role");
        builder.HasOne(t => t.UserAccount).WithMany(t => t.UserAccountRoles).HasForeignKey(d => d.UserAccountId).HasConstraintName("FK_UserAccountRole_UserAccount");
        #endregion
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "UserAccountRole";
    }
    
    public readonly struct Columns
    {
        public const string UserAccountRoleId = "UserAccountRoleId";
        public const string UserAccountId = "UserAccountId";
        public const string RoleId = "RoleId";
    }
}
