/*
 * Maps the Zone entity to dbo.Zone with a database-generated int key and a name column capped at
 * 100 characters; its link to user accounts is configured in UserAccountMap.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class ZoneMap : IEntityTypeConfiguration<Zone>
{
    public void Configure(EntityTypeBuilder<Zone> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        builder.HasKey(t => t.ZoneId);
        builder.Property(t => t.ZoneId).IsRequired().HasColumnName(Columns.ZoneId).HasColumnType("int").ValueGeneratedOnAdd();
        builder.Property(t => t.ZoneName).HasColumnName(Columns.ZoneName).HasColumnType("nvarchar(100)").HasMaxLength(100);
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "Zone";
    }
    
    public readonly struct Columns
    {
        public const string ZoneId = "ZoneId";
        public const string ZoneName = "ZoneName";
    }
}
