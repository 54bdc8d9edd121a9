/*
 * Maps Role to the dbo.Role table for Entity Framework Core. The key is an int that the database
 * generates, and the name holds at most 100 characters.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class RoleMap : IEntityTypeConfiguration<Role>
{
    public void Configure(EntityTypeBuilder<Role> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.RoleId);
        // ValueGeneratedOnAdd lets the database assign RoleId when a role is inserted, so a new
        // Role is saved with the key left unset.
        builder.Property(t => t.RoleId).HasColumnName(Columns.RoleId).IsRequired().HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.RoleName).HasColumnName(Columns.RoleName).HasMaxLength(100).HasColumnType("nvarchar(100)");
    }

    /// <summary>
    /// The table and column names are constants here, so they can be read without creating a map
    /// instance.
    /// </summary>
    public readonly struct Columns
    {
        public const string RoleId = "RoleId";
        public const string RoleName = "RoleName";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "Role";
    }
}
