/*
 * Maps the DealerImageUpload entity onto the stage.DealerImageUpload table for Entity Framework
 * Core, giving each property its column name and SQL Server type from the nested Table and Columns
 * constants. A row holds one dealer's upload within a session: a generated int key, a required
 * session id and dealer id, and two optional photo slots, large and small. Each slot has an id,
 * text content, content type, file name and size. Unlike the dealer detail mapping, no
 * relationships are configured, so DealerId is a plain column here.
 */
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class DealerImageUploadMap : IEntityTypeConfiguration<DealerImageUpload>
    {
        public void Configure(EntityTypeBuilder<DealerImageUpload> builder)
        {
            builder.ToTable(Table.Name, Table.Schema);

            builder.HasKey(t => t.DealerImageUploadId);

            // ValueGeneratedOnAdd lets the database assign the key on insert, so new entities
            // leave it at 0 and EF Core reads the generated value back after SaveChanges.
            builder.Property(t => t.DealerImageUploadId)
                .HasColumnName(Columns.DealerImageUploadId)
                .HasColumnType("int")
                .IsRequired()
                .ValueGeneratedOnAdd();

            // SessionId and DealerId are NOT NULL, but neither is a foreign key in this model.
            builder.Property(t => t.SessionId)
                .HasColumnName(Columns.SessionId)
                .HasColumnType("uniqueidentifier")
                .IsRequired();

            builder.Property(t => t.DealerId)
                .HasColumnName(Columns.DealerId)
                .HasColumnType("int")
                .IsRequired();

            builder.Property(t => t.PhotoLargeId)
                .HasColumnName(Columns.PhotoLargeId)
                .HasColumnType("uniqueidentifier");

            // Photo content is stored as nvarchar(max) text, not binary, so the property is a
            // string; none of the photo columns is required, so each can be NULL on its own.
            builder.Property(t => t.PhotoLargeContent)
                .HasColumnName(Columns.PhotoLargeContent)
                .HasColumnType("nvarchar(max)");

            // HasMaxLength repeats the 100 from the column type, so EF Core's length metadata,
            // used for example to size parameters, agrees with the column.
            builder.Property(t => t.PhotoLargeContentType)
                .HasColumnName(Columns.PhotoLargeContentType)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);

            builder.Property(t => t.PhotoLargeFileName)
                .HasColumnName(Columns.PhotoLargeFileName)
                .HasColumnType("nvarchar(500)")
                .HasMaxLength(500);

            builder.Property(t => t.PhotoLargeSize)
                .HasColumnName(Columns.PhotoLargeSize)
                .HasColumnType("bigint");

            builder.Property(t => t.PhotoSmallId)
                .HasColumnName(Columns.PhotoSmallId)
                .HasColumnType("uniqueidentifier");

            builder.Property(t => t.PhotoSmallContent)
                .HasColumnName(Columns.PhotoSmallContent)
                .HasColumnType("nvarchar(max)");

            builder.Property(t => t.PhotoSmallContentType)
                .HasColumnName(Columns.PhotoSmallContentType)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);

            builder.Property(t => t.PhotoSmallFileName)
                .HasColumnName(Columns.PhotoSmallFileName)
                .HasColumnType("nvarchar(500)")
                .HasMaxLength(500);

            builder.Property(t => t.PhotoSmallSize)
                .HasColumnName(Columns.PhotoSmallSize)
                .HasColumnType("bigint");
        }

        public readonly struct Table
        {
            /// <summary>
            /// The stage schema keeps these rows apart from dbo, where DealerDetail lives.
            /// </summary>
            public const string Schema = "stage";
            public const string Name = "DealerImageUpload";
        }

        public readonly struct Columns
        {
            public const string DealerImageUploadId = "DealerImageUploadId";
            public const string SessionId = "SessionId";
            public const string DealerId = "DealerId";
            public const string PhotoLargeId = "PhotoLargeId";
            public const string PhotoLargeContent = "PhotoLargeContent";
            public const string PhotoLargeContentType = "PhotoLargeContentType";
            public const string PhotoLargeFileName = "PhotoLargeFileName";
            public const string PhotoLargeSize = "PhotoLargeSize";
            public const string PhotoSmallId = "PhotoSmallId";
            public const string PhotoSmallContent = "PhotoSmallContent";
            public const string PhotoSmallContentType = "PhotoSmallContentType";
            public const string PhotoSmallFileName = "PhotoSmallFileName";
            public const string PhotoSmallSize = "PhotoSmallSize";
        }
    }
}
