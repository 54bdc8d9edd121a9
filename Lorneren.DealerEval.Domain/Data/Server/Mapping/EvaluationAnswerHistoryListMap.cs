/*
 * Maps a keyless, read-only entity onto the dbo.EvaluationAnswerHistoryList view, where each row
 * records one change to a field: the old value, the new value, when it changed, who changed it and
 * why. Configure takes the view and column names from the nested Table and Columns constants. It
 * also fixes the SQL types, including unbounded text for the values.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EvaluationAnswerHistoryListMap : IEntityTypeConfiguration<EvaluationAnswerHistoryList>
{
    public void Configure(EntityTypeBuilder<EvaluationAnswerHistoryList> builder)
    {
        // Migrations do not manage a view mapped this way, so the view's columns must keep
        // matching these mappings.
        builder.ToView(Table.Name, Table.Schema);
        // Having no key means history rows are only queried and never tracked or saved through
        // this entity.
        builder.HasNoKey();

        //EvaluationId
        builder.Property(t => t.EvaluationId)
            .HasColumnName(Columns.EvaluationId)
            .HasColumnType("uniqueidentifier")
            .IsRequired();   

        //QuestionDescription
        builder.Property(t => t.QuestionDescription)
            .HasColumnName(Columns.QuestionDescription)
            .HasColumnType("nvarchar(1000)")
            .HasMaxLength(1000);   

        //EvaluationAnswerId
        builder.Property(t => t.EvaluationAnswerId)
            .HasColumnName(Columns.EvaluationAnswerId)
            .HasColumnType("uniqueidentifier");   

        //FieldName
        builder.Property(t => t.FieldName)
            .HasColumnName(Columns.FieldName)
            .HasColumnType("varchar(18)")
            .HasMaxLength(18)
            .IsRequired();   

        //OldValue
        builder.Property(t => t.OldValue)
            .HasColumnName(Columns.OldValue)
            .HasColumnType("nvarchar(max)");   

        //NewValue
        builder.Property(t => t.NewValue)
            .HasColumnName(Columns.NewValue)
            .HasColumnType("nvarchar(max)");   

        //ChangedDateUtc
        builder.Property(t => t.ChangedDateUtc)
            .HasColumnName(Columns.ChangedDateUtc)
            .HasColumnType("datetime2")
            .IsRequired();   

        //ChangedBy
        builder.Property(t => t.ChangedBy)
            .HasColumnName(Columns.ChangedBy)
            .HasColumnType("nvarchar(501)")
            .HasMaxLength(501);   

        //ChangeReason
        builder.Property(t => t.ChangeReason)
            .HasColumnName(Columns.ChangeReason)
            .HasColumnType("nvarchar(200)")
            .HasMaxLength(200);   

    }

    /// <summary>
    /// Names in this struct must equal the view's columns exactly.
    /// </summary>
    public readonly struct Columns
    {
        public const string EvaluationId = "EvaluationId";
        public const string QuestionDescription = "QuestionDescription";
        public const string EvaluationAnswerId = "EvaluationAnswerId";
        /// <summary>
        /// FieldName is a non-Unicode varchar with a maximum length of 18, and it is required.
        /// </summary>
        public const string FieldName = "FieldName";
        /// <summary>
        /// OldValue and NewValue are nvarchar(max) with no length limit, and either can be NULL.
        /// </summary>
        public const string OldValue = "OldValue";
        public const string NewValue = "NewValue";
        /// <summary>
        /// ChangedDateUtc is a required datetime2 column.
        /// </summary>
        public const string ChangedDateUtc = "ChangedDateUtc";
        /// <summary>
        /// ChangedBy allows up to 501 characters.
        /// </summary>
        public const string ChangedBy = "ChangedBy";
        public const string ChangeReason = "ChangeReason";
    }

    /// <summary>
    /// Schema and view name passed to ToView.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "EvaluationAnswerHistoryList";
    }
}
