/*
 * Configures how Entity Framework Core maps EvaluationStatusHistory onto
 * dbo.EvaluationStatusHistory. Configure sets a database-generated int key, the column types, an
 * optional change reason, and three foreign keys: to the evaluation, to its status and to the
 * creating user account. The nested Columns and Table structs repeat the names as constants, and
 * Table feeds ToTable.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EvaluationStatusHistoryMap : IEntityTypeConfiguration<EvaluationStatusHistory>
{
    public void Configure(EntityTypeBuilder<EvaluationStatusHistory> builder)
    {
        builder.ToTable(Table.Name, Table.Schema);
        builder.HasKey(t => t.EvaluationStatusHistoryId);

        // ValueGeneratedOnAdd makes EF expect the database to assign this int when the row is
        // inserted and read it back after saving, so new rows are added with the key left at 0.
        builder.Property(t => t.EvaluationStatusHistoryId)
            .IsRequired()
            .HasColumnName("EvaluationStatusHistoryId")
            .HasColumnType("int")
            .ValueGeneratedOnAdd();

        // Typed uniqueidentifier to match the Guid key of Evaluation, which each history row hangs
        // off through the first relationship below.
        builder.Property(t => t.EvaluationId)
            .IsRequired()
            .HasColumnName("EvaluationId")
            .HasColumnType("uniqueidentifier");

        builder.Property(t => t.EvaluationStatusId)
            .IsRequired()
            .HasColumnName("EvaluationStatusId")
            .HasColumnType("int");

        builder.Property(t => t.CreatedByUserAccountId)
            .IsRequired()
            .HasColumnName("CreatedByUserAccountId")
            .HasColumnType("int");

        builder.Property(t => t.CreatedDateUtc)
            .IsRequired()
            .HasColumnName("CreatedDateUtc")
            .HasColumnType("datetime2");

        // The only column without IsRequired, so its nullability follows the property's CLR type;
        // nvarchar(200) and HasMaxLength(200) must stay equal.
        builder.Property(t => t.ChangeReason)
            .HasColumnName("ChangeReason")
            .HasColumnType("nvarchar(200)")
            .HasMaxLength(200);

        builder.HasOne(t => t.Evaluation)
            .WithMany(t => t.EvaluationStatusHistories)
            .HasForeignKey(d => d.EvaluationId)
            .HasConstraintName("FK_EvaluationStatusHistory_Evaluation");

        builder.HasOne(t => t.EvaluationStatus)
            .WithMany(t => t.EvaluationStatusHistories)
            .HasForeignKey(d => d.EvaluationStatusId)
            .HasConstraintName("FK_EvaluationStatusHistory_EvaluationStatus");

        // The inverse collection on the user account is CreatedByEvaluationStatusHistories, kept
        // separate from the collections that EvaluationMap ties to evaluations.
        builder.HasOne(t => t.CreatedByUserAccount)
            .WithMany(t => t.CreatedByEvaluationStatusHistories)
            .HasForeignKey(d => d.CreatedByUserAccountId)
            .HasConstraintName("FK_EvaluationStatusHistory_UserAccount");
    }

    public readonly struct Columns
    {
        public const string EvaluationStatusHistoryId = "EvaluationStatusHistoryId";
        public const string EvaluationId = "EvaluationId";
        public const string EvaluationStatusId = "EvaluationStatusId";
        public const string CreatedByUserAccountId = "CreatedByUserAccountId";
        public const string CreatedDateUtc = "CreatedDateUtc";
        public const string ChangeReason = "ChangeReason";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "EvaluationStatusHistory";
    }
}
