/*
 * Maps ApplicationLog entities to the dbo.ApplicationLog table of the server database. It names
 * every column through the Columns constants and fixes SQL Server types such as nvarchar(max) and
 * datetime2.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class ApplicationLogMap : IEntityTypeConfiguration<ApplicationLog>
{
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "ApplicationLog";
    }

    /// <summary>
    /// These column names differ from those of the client database's ApplicationLogs table, which
    /// uses ApplicationLogId, RenderedMessage and Timestamp.
    /// </summary>
    public readonly struct Columns
    {
        public const string Id = "Id";
        public const string Message = "Message";
        public const string MessageTemplate = "MessageTemplate";
        public const string Level = "Level";
        public const string TimeStamp = "TimeStamp";
        public const string Exception = "Exception";
        public const string Properties = "Properties";
    }

    public void Configure(EntityTypeBuilder<ApplicationLog> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);

        builder.HasKey(t => t.Id);

        // ValueGeneratedOnAdd lets the database assign the id when a row is inserted.
        builder.Property(t => t.Id).HasColumnType("int").HasColumnName(Columns.Id).IsRequired().ValueGeneratedOnAdd();
        builder.Property(t => t.Message).HasColumnType("nvarchar(max)").HasColumnName(Columns.Message);
        builder.Property(t => t.MessageTemplate).HasColumnType("nvarchar(max)").HasColumnName(Columns.MessageTemplate);
        // Level is the only length-limited text column, at 128 characters.
        builder.Property(t => t.Level).HasColumnType("nvarchar(128)").HasColumnName(Columns.Level).HasMaxLength(128);
        // TimeStamp is the only column besides the key that is marked required.
        builder.Property(t => t.TimeStamp).HasColumnType("datetime2").HasColumnName(Columns.TimeStamp).IsRequired();
        builder.Property(t => t.Exception).HasColumnType("nvarchar(max)").HasColumnName(Columns.Exception);
        builder.Property(t => t.Properties).HasColumnType("nvarchar(max)").HasColumnName(Columns.Properties);
    }
}
