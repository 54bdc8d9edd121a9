/*
 * Maps a keyless, read-only entity onto the dbo.EffectiveRole database view, binding a user id, a
 * role id and five role flag columns. Column and view names come from the nested Columns and Table
 * constants that Configure uses.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EffectiveRoleMap : IEntityTypeConfiguration<EffectiveRole>
{
    public void Configure(EntityTypeBuilder<EffectiveRole> builder)
    {
        // The view must already exist, because migrations do not create objects that are mapped
        // with ToView.
        builder.ToView(Table.Name, Table.Schema);
        // Without a key, rows are read only. They are never tracked and cannot be saved back.
        builder.HasNoKey();

        //UserAccountId
        builder.Property(t => t.UserAccountId)
            .HasColumnName(Columns.UserAccountId)
            .HasColumnType("int")
            .IsRequired();   

        //EffectiveRoleId
        builder.Property(t => t.EffectiveRoleId)
            .HasColumnName(Columns.EffectiveRoleId)
            .HasColumnType("int");   

        //IsCorporate
        builder.Property(t => t.IsCorporate)
            .HasColumnName(Columns.IsCorporate)
            .HasColumnType("int")
            .IsRequired();   

        //IsDBM
        builder.Property(t => t.IsDBM)
            .HasColumnName(Columns.IsDBM)
            .HasColumnType("int")
            .IsRequired();   

        //IsNationalDSM
        builder.Property(t => t.IsNationalDSM)
            .HasColumnName(Columns.IsNationalDSM)
            .HasColumnType("int")
            .IsRequired();   

        //IsZoneDSM
        builder.Property(t => t.IsZoneDSM)
            .HasColumnName(Columns.IsZoneDSM)
            .HasColumnType("int")
            .IsRequired();   

        //IsDistrictDSM
        builder.Property(t => t.IsDistrictDSM)
            .HasColumnName(Columns.IsDistrictDSM)
            .HasColumnType("int")
            .IsRequired();   

    }

    /// <summary>
    /// Exact view column names used by Configure.
    /// </summary>
    public readonly struct Columns
    {
        public const string UserAccountId = "UserAccountId";
        public const string EffectiveRoleId = "EffectiveRoleId";
        /// <summary>
        /// The five flag columns from here down are mapped as required int, not bit, so reads get
        /// numeric values rather than bit columns.
        /// </summary>
        public const string IsCorporate = "IsCorporate";
        public const string IsDBM = "IsDBM";
        public const string IsNationalDSM = "IsNationalDSM";
        public const string IsZoneDSM = "IsZoneDSM";
        public const string IsDistrictDSM = "IsDistrictDSM";
    }

    /// <summary>
    /// Schema and view name passed to ToView.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "EffectiveRole";
    }
}
