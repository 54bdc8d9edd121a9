/*
 * Maps the EvaluationAnswer entity to a SQL Server system-versioned temporal table for Entity
 * Framework Core. Configure sets the table and history table, the key, each column's name and
 * store type, length limits, database defaults and the foreign-key relationships. Column and table
 * names come from the nested constant structs, so other code can use the same names without
 * repeating literals. Configure keeps no state of its own and only describes the model when EF
 * Core applies this configuration.
 */
#nullable disable
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EvaluationAnswerMap : IEntityTypeConfiguration<EvaluationAnswer>
{
    public void Configure(EntityTypeBuilder<EvaluationAnswer> builder)
    {
        // IsTemporal makes SQL Server keep row history: each update or delete copies the old row
        // version into the history table, stamped with the period columns. Those columns are named
        // here by string rather than mapped through a lambda.
        builder.ToTable(Table.Name, Table.Schema, t => t.IsTemporal(t =>
        {
            // The history table reuses the name EvaluationAnswer and avoids clashing with the main
            // table only because its schema is "history" and not dbo.
            t.UseHistoryTable(nameof(EvaluationAnswer), "history");
            t.HasPeriodStart("ValidFromUtc").HasColumnName("ValidFromUtc");
            t.HasPeriodEnd("ValidToUtc").HasColumnName("ValidToUtc");
        }));
        // The key is a single uniqueidentifier column, so callers must supply the Guid or rely on
        // EF Core to generate one.
        builder.HasKey(t => t.EvaluationAnswerId);

        // Properties
        builder.Property(t => t.EvaluationAnswerId).IsRequired().HasColumnName(Columns.EvaluationAnswerId).HasColumnType("uniqueidentifier");

        builder.Property(t => t.EvaluationId).IsRequired().HasColumnName(Columns.EvaluationId).HasColumnType("uniqueidentifier");

        builder.Property(t => t.QuestionnaireQuestionId).IsRequired().HasColumnName(Columns.QuestionnaireQuestionId).HasColumnType("uniqueidentifier");

        // The store type and HasMaxLength both state 1000, so change them together or the model
        // and migrations will disagree on the size.
        builder.Property(t => t.QuestionDescription).IsRequired().HasColumnName(Columns.QuestionDescription).HasColumnType("nvarchar(1000)").HasMaxLength(1000);

        builder.Property(t => t.QuestionCategory).IsRequired().HasColumnName(Columns.QuestionCategory).HasColumnType("nvarchar(100)").HasMaxLength(100);

        // There is no IsRequired here, and nullable reference types are disabled, so this string
        // column is nullable.
        builder.Property(t => t.QuestionGroup).HasColumnName(Columns.QuestionGroup).HasColumnType("nvarchar(100)").HasMaxLength(100);

        // The date type keeps no time of day, so any time part on the value is dropped when it is
        // stored.
        builder.Property(t => t.EffectiveDate).HasColumnName(Columns.EffectiveDate).HasColumnType("date");

        builder.Property(t => t.EndDate).HasColumnName(Columns.EndDate).HasColumnType("date");

        // With HasDefaultValue, EF Core leaves the column out of the INSERT when the property
        // holds its CLR default. The database default then fills it in, so an explicit 0 is never
        // sent.
        builder.Property(t => t.NumberOfPhotos).IsRequired().HasColumnName(Columns.NumberOfPhotos).HasColumnType("int").HasDefaultValue(0);

        builder.Property(t => t.IsRequired).IsRequired().HasColumnName(Columns.IsRequired).HasColumnType("bit").HasDefaultValue(false);

        builder.Property(t => t.IsPhotoRequired).IsRequired().HasColumnName(Columns.IsPhotoRequired).HasColumnType("bit").HasDefaultValue(false);

        // Four photo slots are stored as parallel instruction and URL columns. Nothing in this
        // mapping ties how many are filled to NumberOfPhotos.
        builder.Property(t => t.Photo1Instructions).HasColumnName(Columns.Photo1Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo2Instructions).HasColumnName(Columns.Photo2Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo3Instructions).HasColumnName(Columns.Photo3Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo4Instructions).HasColumnName(Columns.Photo4Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo1Url).HasColumnName(Columns.Photo1Url).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo2Url).HasColumnName(Columns.Photo2Url).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo3Url).HasColumnName(Columns.Photo3Url).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo4Url).HasColumnName(Columns.Photo4Url).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.FulfillmentTypeId).IsRequired().HasColumnName(Columns.FulfillmentTypeId).HasColumnType("int");

        builder.Property(t => t.Notes).HasColumnName(Columns.Notes).HasColumnType("nvarchar(4000)").HasMaxLength(4000);

        builder.Property(t => t.SortOrder).IsRequired().HasColumnName(Columns.SortOrder).HasColumnType("int").HasDefaultValue(0);

        // The audit columns are required and have no database default, so the application must set
        // both timestamps and both user ids before saving.
        builder.Property(t => t.CreatedDateUtc).IsRequired().HasColumnName(Columns.CreatedDateUtc).HasColumnType("datetime2");

        builder.Property(t => t.UpdatedDateUtc).IsRequired().HasColumnName(Columns.UpdatedDateUtc).HasColumnType("datetime2");

        builder.Property(t => t.CreatedByUserAccountId).IsRequired().HasColumnName(Columns.CreatedByUserAccountId).HasColumnType("int");

        builder.Property(t => t.UpdatedByUserAccountId).IsRequired().HasColumnName(Columns.UpdatedByUserAccountId).HasColumnType("int");

        // Example: an entity created with EvaluationStatusId left at 0 is inserted without this
        // column, so the row is stored with status 1.
        builder.Property(t => t.EvaluationStatusId).IsRequired().HasColumnName(Columns.EvaluationStatusId).HasColumnType("int").HasDefaultValue(1);

        builder.Property(t => t.UpdatedReason).HasColumnName(Columns.UpdatedReason).HasColumnType("nvarchar(200)").HasMaxLength(200);

        // Relationships
        builder.HasOne(t => t.CreatedByUserAccount)
            .WithMany(t => t.CreatedByEvaluationAnswers)
            .HasForeignKey(d => d.CreatedByUserAccountId)
            .HasConstraintName("FK_EvaluationAnswer_CreatedByUserAccount");

        // Each foreign-key property is a required value type, so every relationship here is
        // required and EF Core's conventions apply cascade delete unless it is configured
        // elsewhere.
        builder.HasOne(t => t.Evaluation)
            .WithMany(t => t.EvaluationAnswers)
            .HasForeignKey(d => d.EvaluationId)
            .HasConstraintName("FK_EvaluationAnswer_Evaluation");

        builder.HasOne(t => t.EvaluationStatus)
            .WithMany(t => t.EvaluationAnswers)
            .HasForeignKey(d => d.EvaluationStatusId)
            .HasConstraintName("FK_EvaluationAnswer_EvaluationStatus");

        builder.HasOne(t => t.FulfillmentType)
            .WithMany(t => t.EvaluationAnswers)
            .HasForeignKey(d => d.FulfillmentTypeId)
            .HasConstraintName("FK_EvaluationAnswer_FulfillmentType");

        builder.HasOne(t => t.QuestionnaireQuestion)
            .WithMany(t => t.EvaluationAnswers)
            .HasForeignKey(d => d.QuestionnaireQuestionId)
            .HasConstraintName("FK_EvaluationAnswer_QuestionnaireQuestion");

        builder.HasOne(t => t.UpdatedByUserAccount)
            .WithMany(t => t.UpdatedByEvaluationAnswers)
            .HasForeignKey(d => d.UpdatedByUserAccountId)
            .HasConstraintName("FK_EvaluationAnswer_UpdatedByUserAccount");

    }

    /// <summary>
    /// Columns holds only constants and is never instantiated. Changing a value renames the mapped
    /// column and needs a matching migration.
    /// </summary>
    public readonly struct Columns
    {
        public const string EvaluationAnswerId = "EvaluationAnswerId";

        public const string EvaluationId = "EvaluationId";

        public const string QuestionnaireQuestionId = "QuestionnaireQuestionId";

        public const string QuestionDescription = "QuestionDescription";

        public const string QuestionCategory = "QuestionCategory";

        public const string QuestionGroup = "QuestionGroup";

        public const string EffectiveDate = "EffectiveDate";

        public const string EndDate = "EndDate";

        public const string NumberOfPhotos = "NumberOfPhotos";

        public const string IsRequired = "IsRequired";

        public const string IsPhotoRequired = "IsPhotoRequired";

        public const string Photo1Instructions = "Photo1Instructions";

        public const string Photo2Instructions = "Photo2Instructions";

        public const string Photo3Instructions = "Photo3Instructions";

        public const string Photo4Instructions = "Photo4Instructions";

        public const string Photo1Url = "Photo1Url";

        public const string Photo2Url = "Photo2Url";

        public const string Photo3Url = "Photo3Url";

        public const string Photo4Url = "Photo4Url";

        public const string FulfillmentTypeId = "FulfillmentTypeId";

        public const string Notes = "Notes";

        public const string SortOrder = "SortOrder";

        public const string CreatedDateUtc = "CreatedDateUtc";

        public const string UpdatedDateUtc = "UpdatedDateUtc";

        public const string CreatedByUserAccountId = "CreatedByUserAccountId";

        public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";

        public const string EvaluationStatusId = "EvaluationStatusId";

        public const string UpdatedReason = "UpdatedReason";

    }

    /// <summary>
    /// Table.Name and Table.Schema feed the ToTable call above, and the history table is named
    /// after the entity.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";

        public const string Name = "EvaluationAnswer";

    }
}
