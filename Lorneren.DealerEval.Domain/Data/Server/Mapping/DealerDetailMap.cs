/*
 * Maps the DealerDetail entity onto the dbo.DealerDetail table for Entity Framework Core.
 * Configure sets the key, each column's name and SQL Server type, which columns are NOT NULL, a
 * database default for UpdatedDateUtc and seven foreign-key relationships with fixed constraint
 * names. The nested Table and Columns structs hold the names as constants that Configure reads. EF
 * Core runs Configure while it builds its model, so edits here change the schema EF expects and
 * any migrations generated from it.
 */
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class DealerDetailMap : IEntityTypeConfiguration<DealerDetail>
    {
        public void Configure(EntityTypeBuilder<DealerDetail> builder)
        {
            // The schema is passed explicitly, so the table resolves to dbo.DealerDetail even if
            // the context sets a different default schema.
            builder.ToTable(Table.Name, Table.Schema);

            // DealerId alone is the primary key, so each dealer has at most one row here; no value
            // generation is set here, so any that applies comes from EF Core conventions.
            builder.HasKey(t => t.DealerId);

            builder.Property(t => t.DealerId)
                .HasColumnName(Columns.DealerId)
                .HasColumnType("int")
                .IsRequired();

            // None of the evaluation id, status or date columns calls IsRequired, so whether each
            // allows NULL follows the nullability of the entity property's CLR type.
            builder.Property(t => t.LatestDbmEvaluationId)
                .HasColumnName(Columns.LatestDbmEvaluationId)
                .HasColumnType("uniqueidentifier");

            builder.Property(t => t.LatestDbmEvaluationStatusDateUtc)
                .HasColumnName(Columns.LatestDbmEvaluationStatusDateUtc)
                .HasColumnType("datetime");

            builder.Property(t => t.LatestDbmCompletedDateUtc)
                .HasColumnName(Columns.LatestDbmCompletedDateUtc)
                .HasColumnType("datetime");

            builder.Property(t => t.LatestDbmEvaluationStatusId)
                .HasColumnName(Columns.LatestDbmEvaluationStatusId)
                .HasColumnType("int");

            // This column is datetime2 while most neighbouring dates are datetime; datetime stores
            // less fractional-second precision and a narrower date range, so the same DateTime can
            // round differently depending on which column holds it.
            builder.Property(t => t.LatestNotCompliantDbmEvaluationDateUtc)
                .HasColumnName(Columns.LatestNotCompliantDbmEvaluationDateUtc)
                .HasColumnType("datetime2");

            builder.Property(t => t.LatestCompliantDbmEvaluationDateUtc)
                .HasColumnName(Columns.LatestCompliantDbmEvaluationDateUtc)
                .HasColumnType("datetime");

            // The DSM block mirrors the DBM block column for column, except that both its
            // not-compliant and compliant dates are datetime2.
            builder.Property(t => t.LatestDsmEvaluationId)
                .HasColumnName(Columns.LatestDsmEvaluationId)
                .HasColumnType("uniqueidentifier");

            builder.Property(t => t.LatestDsmEvaluationStatusDateUtc)
                .HasColumnName(Columns.LatestDsmEvaluationStatusDateUtc)
                .HasColumnType("datetime");

            builder.Property(t => t.LatestDsmCompletedDateUtc)
                .HasColumnName(Columns.LatestDsmCompletedDateUtc)
                .HasColumnType("datetime");

            builder.Property(t => t.LatestDsmEvaluationStatusId)
                .HasColumnName(Columns.LatestDsmEvaluationStatusId)
                .HasColumnType("int");

            builder.Property(t => t.LatestNotCompliantDsmEvaluationDateUtc)
                .HasColumnName(Columns.LatestNotCompliantDsmEvaluationDateUtc)
                .HasColumnType("datetime2");

            builder.Property(t => t.LatestCompliantDsmEvaluationDateUtc)
                .HasColumnName(Columns.LatestCompliantDsmEvaluationDateUtc)
                .HasColumnType("datetime2");

            // The three compliance status ids are NOT NULL and each is also a foreign key
            // configured below.
            builder.Property(t => t.DealerComplianceStatusId)
                .HasColumnName(Columns.DealerComplianceStatusId)
                .HasColumnType("int")
                .IsRequired();

            builder.Property(t => t.DbmComplianceStatusId)
                .HasColumnName(Columns.DbmComplianceStatusId)
                .HasColumnType("int")
                .IsRequired();

            builder.Property(t => t.DsmComplianceStatusId)
                .HasColumnName(Columns.DsmComplianceStatusId)
                .HasColumnType("int")
                .IsRequired();

            builder.Property(t => t.IsDbmCompliant)
                .HasColumnName(Columns.IsDbmCompliant)
                .HasColumnType("bit")
                .IsRequired();

            builder.Property(t => t.IsDsmCompliant)
                .HasColumnName(Columns.IsDsmCompliant)
                .HasColumnType("bit")
                .IsRequired();

            // Because a SQL default is configured, EF Core leaves UpdatedDateUtc out of an INSERT
            // while the property still holds its CLR default and lets sysutcdatetime() supply it;
            // the default never applies to UPDATE statements.
            builder.Property(t => t.UpdatedDateUtc)
                .HasColumnName(Columns.UpdatedDateUtc)
                .HasColumnType("datetime2")
                .IsRequired()
                .HasDefaultValueSql("(sysutcdatetime())");

            // Each relationship is one principal to many DealerDetail rows. The constraint names
            // are given so EF uses them instead of generated ones. No OnDelete is set, so EF Core
            // conventions apply: cascade for required keys, ClientSetNull for optional ones.
            builder
                .HasOne(d => d.DbmComplianceStatusEvaluationStatus)
                .WithMany(p => p.DbmComplianceStatusDealerDetails)
                .HasForeignKey(d => d.DbmComplianceStatusId)
                .HasConstraintName("FK_DealerDetail_DbmComplianceStatusId");

            builder
                .HasOne(d => d.DealerComplianceStatusEvaluationStatus)
                .WithMany(p => p.DealerComplianceStatusDealerDetails)
                .HasForeignKey(d => d.DealerComplianceStatusId)
                .HasConstraintName("FK_DealerDetail_DealerComplianceStatusId");

            builder
                .HasOne(d => d.DsmComplianceStatusEvaluationStatus)
                .WithMany(p => p.DsmComplianceStatusDealerDetails)
                .HasForeignKey(d => d.DsmComplianceStatusId)
                .HasConstraintName("FK_DealerDetail_DsmComplianceStatusId");

            // Whether a dealer must have a latest evaluation or status depends on the foreign-key
            // property types, since those columns are not marked required above.
            builder
                .HasOne(d => d.LatestDbmEvaluation)
                .WithMany(p => p.LatestDbmDealerDetails)
                .HasForeignKey(d => d.LatestDbmEvaluationId)
                .HasConstraintName("FK_DealerDetail_LatestDbmEvaluationId");

            builder
                .HasOne(d => d.LatestDbmEvaluationStatus)
                .WithMany(p => p.LatestDbmDealerDetails)
                .HasForeignKey(d => d.LatestDbmEvaluationStatusId)
                .HasConstraintName("FK_DealerDetail_LatestDbmEvaluationStatusId");

            builder
                .HasOne(d => d.LatestDsmEvaluation)
                .WithMany(p => p.LatestDsmDealerDetails)
                .HasForeignKey(d => d.LatestDsmEvaluationId)
                .HasConstraintName("FK_DealerDetail_LatestDsmEvaluationId");

            builder
                .HasOne(d => d.LatestDsmEvaluationStatus)
                .WithMany(p => p.LatestDsmDealerDetails)
                .HasForeignKey(d => d.LatestDsmEvaluationStatusId)
                .HasConstraintName("FK_DealerDetail_LatestDsmEvaluationStatusId");
        }

        public readonly struct Table
        {
            public const string Schema = "dbo";
            public const string Name = "DealerDetail";
        }

        /// <summary>
        /// Each constant equals its property name, which is also EF Core's default column name.
        /// Setting the names explicitly means a column rename needs a change only here.
        /// </summary>
        public readonly struct Columns
        {
            public const string DealerId = "DealerId";
            public const string LatestDbmEvaluationId = "LatestDbmEvaluationId";
            public const string LatestDbmEvaluationStatusDateUtc = "LatestDbmEvaluationStatusDateUtc";
            public const string LatestDbmCompletedDateUtc = "LatestDbmCompletedDateUtc";
            public const string LatestDbmEvaluationStatusId = "LatestDbmEvaluationStatusId";
            public const string LatestNotCompliantDbmEvaluationDateUtc = "LatestNotCompliantDbmEvaluationDateUtc";
            public const string LatestCompliantDbmEvaluationDateUtc = "LatestCompliantDbmEvaluationDateUtc";
            public const string LatestDsmEvaluationId = "LatestDsmEvaluationId";
            public const string LatestDsmEvaluationStatusDateUtc = "LatestDsmEvaluationStatusDateUtc";
            public const string LatestDsmCompletedDateUtc = "LatestDsmCompletedDateUtc";
            public const string LatestDsmEvaluationStatusId = "LatestDsmEvaluationStatusId";
            public const string LatestNotCompliantDsmEvaluationDateUtc = "LatestNotCompliantDsmEvaluationDateUtc";
            public const string LatestCompliantDsmEvaluationDateUtc = "LatestCompliantDsmEvaluationDateUtc";
            public const string DealerComplianceStatusId = "DealerComplianceStatusId";
            public const string DbmComplianceStatusId = "DbmComplianceStatusId";
            public const string DsmComplianceStatusId = "DsmComplianceStatusId";
            public const string IsDbmCompliant = "IsDbmCompliant";
            public const string IsDsmCompliant = "IsDsmCompliant";
            public const string UpdatedDateUtc = "UpdatedDateUtc";
        }
    }
}
