/*
 * Maps QuestionnaireQuestion onto dbo.QuestionnaireQuestion as a SQL Server system-versioned
 * temporal table, keyed by a Guid and linked to its questionnaire, fulfillment type, status and
 * three user accounts. Configure sets up the temporal table and key, then each column's type,
 * length, requirement and database default, then six one-to-many relationships with named
 * constraints.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionnaireQuestionMap : IEntityTypeConfiguration<QuestionnaireQuestion>
{
    public void Configure(EntityTypeBuilder<QuestionnaireQuestion> builder)
    {
        // IsTemporal makes SQL Server keep prior versions of each row in a history table on every
        // update and delete, so past states of a question can be read back with EF Core's temporal
        // query operators such as TemporalAsOf.
        builder.ToTable(Table.Name, Table.Schema, t => t.IsTemporal(t =>
        {
            // The history table takes the entity's type name inside the history schema rather than
            // dbo, so it does not clash with the main table.
            t.UseHistoryTable(nameof(QuestionnaireQuestion), "history");
            // ValidFromUtc and ValidToUtc are period columns that SQL Server fills on every write;
            // the entity does not have to declare them.
            t.HasPeriodStart("ValidFromUtc").HasColumnName("ValidFromUtc");
            t.HasPeriodEnd("ValidToUtc").HasColumnName("ValidToUtc");
        }));
        // No ValueGeneratedOnAdd is set for the Guid key; by EF Core convention, a Guid key left
        // empty when the entity is added gets a client-generated value.
        builder.HasKey(t => t.QuestionnaireQuestionId);

        // Properties
        builder.Property(t => t.QuestionnaireQuestionId).IsRequired().HasColumnName(Columns.QuestionnaireQuestionId).HasColumnType("uniqueidentifier");

        builder.Property(t => t.QuestionnaireId).IsRequired().HasColumnName(Columns.QuestionnaireId).HasColumnType("uniqueidentifier");

        // QuestionCategory is required while QuestionGroup below is optional; both are capped at
        // 50 characters.
        builder.Property(t => t.QuestionCategory).IsRequired().HasColumnName(Columns.QuestionCategory).HasColumnType("nvarchar(50)").HasMaxLength(50);

        builder.Property(t => t.QuestionGroup).HasColumnName(Columns.QuestionGroup).HasColumnType("nvarchar(50)").HasMaxLength(50);

        builder.Property(t => t.QuestionDescription).IsRequired().HasColumnName(Columns.QuestionDescription).HasColumnType("nvarchar(200)").HasMaxLength(200);

        // The date column type stores no time of day, so any time part on EffectiveDate or EndDate
        // is lost on save.
        builder.Property(t => t.EffectiveDate).HasColumnName(Columns.EffectiveDate).HasColumnType("date");

        builder.Property(t => t.EndDate).HasColumnName(Columns.EndDate).HasColumnType("date");

        // The database default equals the CLR default here. EF Core leaves a property holding its
        // CLR default out of the insert and lets the column default apply, so a new question saved
        // with false stores false either way. The same holds for NumberOfPhotos and SortOrder with
        // 0.
        builder.Property(t => t.IsRequired).IsRequired().HasColumnName(Columns.IsRequired).HasColumnType("bit").HasDefaultValue(false);

        builder.Property(t => t.IsPhotoRequired).IsRequired().HasColumnName(Columns.IsPhotoRequired).HasColumnType("bit").HasDefaultValue(false);

        builder.Property(t => t.NumberOfPhotos).IsRequired().HasColumnName(Columns.NumberOfPhotos).HasColumnType("int").HasDefaultValue(0);

        // The four optional photo instruction columns each allow up to 2000 characters.
        builder.Property(t => t.Photo1Instructions).HasColumnName(Columns.Photo1Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo2Instructions).HasColumnName(Columns.Photo2Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo3Instructions).HasColumnName(Columns.Photo3Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.Photo4Instructions).HasColumnName(Columns.Photo4Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);

        builder.Property(t => t.FulfillmentTypeId).IsRequired().HasColumnName(Columns.FulfillmentTypeId).HasColumnType("int");

        builder.Property(t => t.QuestionStatusId).IsRequired().HasColumnName(Columns.QuestionStatusId).HasColumnType("int");

        builder.Property(t => t.SortOrder).IsRequired().HasColumnName(Columns.SortOrder).HasColumnType("int").HasDefaultValue(0);

        builder.Property(t => t.CreatedDateUtc).IsRequired().HasColumnName(Columns.CreatedDateUtc).HasColumnType("datetime2");

        builder.Property(t => t.CreatedByUserAccountId).IsRequired().HasColumnName(Columns.CreatedByUserAccountId).HasColumnType("int");

        builder.Property(t => t.UpdatedDateUtc).IsRequired().HasColumnName(Columns.UpdatedDateUtc).HasColumnType("datetime2");

        builder.Property(t => t.UpdatedByUserAccountId).IsRequired().HasColumnName(Columns.UpdatedByUserAccountId).HasColumnType("int");

        // DeletedDateUtc and DeletedByUserAccountId omit IsRequired, so their nullability, and
        // with it whether the DeletedByUserAccount relationship is optional, follows the entity's
        // property types.
        builder.Property(t => t.DeletedDateUtc).HasColumnName(Columns.DeletedDateUtc).HasColumnType("datetime2");

        builder.Property(t => t.DeletedByUserAccountId).HasColumnName(Columns.DeletedByUserAccountId).HasColumnType("int");

        // Relationships
        builder.HasOne(t => t.CreatedByUserAccount)
            .WithMany(t => t.CreatedByQuestionnaireQuestions)
            .HasForeignKey(d => d.CreatedByUserAccountId)
            .HasConstraintName("FK_QuestionnaireQuestion_CreatedByUserAccount");

        // Three relationships point at the user account type, so each names its own inverse
        // collection; without distinct WithMany targets, EF Core could not tell the creator,
        // updater and deleter links apart.
        builder.HasOne(t => t.DeletedByUserAccount)
            .WithMany(t => t.DeletedByQuestionnaireQuestions)
            .HasForeignKey(d => d.DeletedByUserAccountId)
            .HasConstraintName("FK_QuestionnaireQuestion_DeletedByUserAccount");

        builder.HasOne(t => t.FulfillmentType)
            .WithMany(t => t.QuestionnaireQuestions)
            .HasForeignKey(d => d.FulfillmentTypeId)
            .HasConstraintName("FK_QuestionnaireQuestion_FulfillmentType");

        // QuestionnaireId is required, so by EF Core's default this relationship cascades:
        // deleting a Questionnaire also deletes its questions.
        builder.HasOne(t => t.Questionnaire)
            .WithMany(t => t.QuestionnaireQuestions)
            .HasForeignKey(d => d.QuestionnaireId)
            .HasConstraintName("FK_QuestionnaireQuestion_Questionnaire");

        builder.HasOne(t => t.QuestionStatus)
            .WithMany(t => t.QuestionnaireQuestions)
            .HasForeignKey(d => d.QuestionStatusId)
            .HasConstraintName("FK_QuestionnaireQuestion_QuestionStatus");

        builder.HasOne(t => t.UpdatedByUserAccount)
            .WithMany(t => t.UpdatedByQuestionnaireQuestions)
            .HasForeignKey(d => d.UpdatedByUserAccountId)
            .HasConstraintName("FK_QuestionnaireQuestion_UpdatedByUserAccount");
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionnaireQuestion";
    }

    public readonly struct Columns
    {
        public const string QuestionnaireQuestionId = "QuestionnaireQuestionId";
        public const string QuestionnaireId = "QuestionnaireId";
        public const string QuestionCategory = "QuestionCategory";
        public const string QuestionGroup = "QuestionGroup";
        public const string QuestionDescription = "QuestionDescription";
        public const string EffectiveDate = "EffectiveDate";
        public const string EndDate = "EndDate";
        public const string IsRequired = "IsRequired";
        public const string IsPhotoRequired = "IsPhotoRequired";
        public const string NumberOfPhotos = "NumberOfPhotos";
        public const string Photo1Instructions = "Photo1Instructions";
        public const string Photo2Instructions = "Photo2Instructions";
        public const string Photo3Instructions = "Photo3Instructions";
        public const string Photo4Instructions = "Photo4Instructions";
        public const string FulfillmentTypeId = "FulfillmentTypeId";
        public const string QuestionStatusId = "QuestionStatusId";
        public const string SortOrder = "SortOrder";
        public const string CreatedDateUtc = "CreatedDateUtc";
        public const string CreatedByUserAccountId = "CreatedByUserAccountId";
        public const string UpdatedDateUtc = "UpdatedDateUtc";
        public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";
        public const string DeletedDateUtc = "DeletedDateUtc";
        public const string DeletedByUserAccountId = "DeletedByUserAccountId";
    }
}
