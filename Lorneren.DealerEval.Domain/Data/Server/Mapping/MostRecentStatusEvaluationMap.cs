/*
 * Tells Entity Framework Core how to read MostRecentStatusEvaluation rows from the
 * dbo.MostRecentStatusEvaluation view. It gives each property's SQL type and column name and marks
 * which columns must hold a value. It also sets up the navigations that join a row to its dealer,
 * questionnaire, evaluation type, business unit, role, user accounts and answers. EF Core runs
 * Configure when this class is applied to the model builder. Configure does not read the Table and
 * Columns constants; it repeats the same names as literals.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class MostRecentStatusEvaluationMap: IEntityTypeConfiguration<MostRecentStatusEvaluation>
{
    /// <summary>
    /// Schema and view name as constants for code outside Configure. Editing them does not change
    /// the mapping, because ToView below uses its own literals.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "MostRecentStatusEvaluation";
    }

    /// <summary>
    /// Column names matching the HasColumnName literals below. Renaming a view column means editing
    /// both places, since Configure never reads these constants.
    /// </summary>
    public readonly struct Columns
    {
        public const string EvaluationId = "EvaluationId";
        public const string EvaluationTypeId = "EvaluationTypeId";
        public const string DealerId = "DealerId";
        public const string QuestionnaireId = "QuestionnaireId";
        public const string QuestionnaireName = "QuestionnaireName";
        public const string QuestionnaireLevel = "QuestionnaireLevel";
        public const string QuestionnaireBusinessUnitId = "QuestionnaireBusinessUnitId";
        public const string QuestionnaireRoleId = "QuestionnaireRoleId";
        public const string QuestionnaireTypeId = "QuestionnaireTypeId";
        public const string CreatedDateUtc = "CreatedDateUtc";
        public const string CreatedByUserAccountId = "CreatedByUserAccountId";
        public const string CompletedDateUtc = "CompletedDateUtc";
        public const string CompletedByUserAccountId = "CompletedByUserAccountId";
        public const string DeletedDateUtc = "DeletedDateUtc";
        public const string DeletedByUserAccountId = "DeletedByUserAccountId";
        public const string UploadedDateUtc = "UploadedDateUtc";
        public const string UploadedByUserAccountId = "UploadedByUserAccountId";
        public const string EvaluationStatusId = "EvaluationStatusId";
        public const string LastEvaluationStatusDateUtc = "LastEvaluationStatusDateUtc";
    }

    public void Configure(EntityTypeBuilder<MostRecentStatusEvaluation> builder)
    {
        // ToView maps the type to a database view rather than a table, so EF Core reads from it
        // and migrations leave it out by default.
        builder.ToView("MostRecentStatusEvaluation", "dbo");
        builder.HasNoKey();

        // Each property gets an explicit SQL type and column name. IsRequired marks the column as
        // non-nullable in the model.
        builder.Property(t => t.EvaluationId).HasColumnType("uniqueidentifier").HasColumnName("EvaluationId").IsRequired();
        builder.Property(t => t.EvaluationTypeId).HasColumnType("int").HasColumnName("EvaluationTypeId").IsRequired();
        builder.Property(t => t.DealerId).HasColumnType("int").HasColumnName("DealerId").IsRequired();
        builder.Property(t => t.QuestionnaireId).HasColumnType("uniqueidentifier").HasColumnName("QuestionnaireId").IsRequired();
        // The limit of 100 appears in both the column type and HasMaxLength, so a change has to
        // touch both.
        builder.Property(t => t.QuestionnaireName).HasColumnType("nvarchar(100)").HasColumnName("QuestionnaireName").IsRequired().HasMaxLength(100);
        builder.Property(t => t.QuestionnaireLevel).HasColumnType("int").HasColumnName("QuestionnaireLevel").IsRequired();
        builder.Property(t => t.QuestionnaireBusinessUnitId).HasColumnType("int").HasColumnName("QuestionnaireBusinessUnitId").IsRequired();
        builder.Property(t => t.QuestionnaireRoleId).HasColumnType("int").HasColumnName("QuestionnaireRoleId").IsRequired();
        builder.Property(t => t.QuestionnaireTypeId).HasColumnType("int").HasColumnName("QuestionnaireTypeId").IsRequired();
        builder.Property(t => t.CreatedDateUtc).HasColumnType("datetime2").HasColumnName("CreatedDateUtc").IsRequired();
        builder.Property(t => t.CreatedByUserAccountId).HasColumnType("int").HasColumnName("CreatedByUserAccountId").IsRequired();
        builder.Property(t => t.CompletedDateUtc).HasColumnType("datetime2").HasColumnName("CompletedDateUtc").IsRequired();
        builder.Property(t => t.CompletedByUserAccountId).HasColumnType("int").HasColumnName("CompletedByUserAccountId").IsRequired();
        // The four deleted and uploaded columns have no IsRequired, so their nullability follows
        // the entity's property types. The DeletedByUserAccount and UploadedByUserAccount
        // relationships below use two of these columns as their foreign keys.
        builder.Property(t => t.DeletedDateUtc).HasColumnType("datetime2").HasColumnName("DeletedDateUtc");
        builder.Property(t => t.DeletedByUserAccountId).HasColumnType("int").HasColumnName("DeletedByUserAccountId");
        builder.Property(t => t.UploadedDateUtc).HasColumnType("datetime2").HasColumnName("UploadedDateUtc");
        builder.Property(t => t.UploadedByUserAccountId).HasColumnType("int").HasColumnName("UploadedByUserAccountId");
        builder.Property(t => t.EvaluationStatusId).HasColumnType("int").HasColumnName("EvaluationStatusId").IsRequired();
        builder.Property(t => t.LastEvaluationStatusDateUtc).HasColumnType("datetime2").HasColumnName("LastEvaluationStatusDateUtc").IsRequired();

        // EvaluationId is the key. The EvaluationAnswers relationship below depends on it, because
        // a HasMany needs a keyed principal for the answers' foreign key to point at.
        builder
            .HasKey(x => x.EvaluationId);
            
        // WithMany() has no argument, so the user account type gets no collection navigation back
        // to these rows. The same holds for every WithMany() in this method.
        builder
            .HasOne(t => t.CreatedByUserAccount)
            .WithMany()
            .HasForeignKey(x => x.CreatedByUserAccountId);

        builder
            .HasOne(t => t.Dealer)
            .WithMany()
            .HasForeignKey(d => d.DealerId);

        builder
            .HasOne(t => t.DeletedByUserAccount)
            .WithMany()
            .HasForeignKey(d => d.DeletedByUserAccountId);

        // Each answer's EvaluationId column refers to this row's EvaluationId key. WithOne() with
        // no argument leaves the answer type without a navigation back here.
        builder
            .HasMany(t => t.EvaluationAnswers)
            .WithOne()
            .HasForeignKey(x => x.EvaluationId);

        builder
            .HasOne(t => t.EvaluationType)
            .WithMany()
            .HasForeignKey(d => d.EvaluationTypeId);

        builder
            .HasOne(t => t.Questionnaire)
            .WithMany()
            .HasForeignKey(d => d.QuestionnaireId);

        builder
            .HasOne(t => t.QuestionnaireBusinessUnit)
            .WithMany()
            .HasForeignKey(d => d.QuestionnaireBusinessUnitId);

        builder
            .HasOne(t => t.QuestionnaireRole)
            .WithMany()
            .HasForeignKey(d => d.QuestionnaireRoleId);

        builder
            .HasOne(t => t.UploadedByUserAccount)
            .WithMany()
            .HasForeignKey(d => d.UploadedByUserAccountId);
    }
}
