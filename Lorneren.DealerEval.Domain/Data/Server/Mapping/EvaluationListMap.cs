/*
 * Maps the EvaluationList entity onto a read-only SQL Server view named by the Table constants,
 * binding each entity property to a column named by the matching Columns constant. Configure is
 * the single entry point; Entity Framework Core calls it while building the model, usually after
 * the mapping is applied from a DbContext. The nested Columns and Table structs only hold string
 * constants, so other code can refer to the same names without repeating literals.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EvaluationListMap : IEntityTypeConfiguration<EvaluationList>
{
    public void Configure(EntityTypeBuilder<EvaluationList> builder)
    {
        // HasNoKey makes the entity keyless, so EF Core will not track changes to it or write
        // rows. The context can only read it, and each query reads from dbo.EvaluationList.
        builder.ToView(Table.Name, Table.Schema)
            .HasNoKey();

        // Both identifier columns, EvaluationId here and QuestionnaireId below, are typed as
        // uniqueidentifier, while the other Id columns are int.
        builder.Property(t => t.EvaluationId)
            .HasColumnName(Columns.EvaluationId)
            .HasColumnType("uniqueidentifier")
            .IsRequired();

        builder.Property(t => t.EvaluationTypeId)
            .HasColumnName(Columns.EvaluationTypeId)
            .HasColumnType("int")
            .IsRequired();

        builder.Property(t => t.DealerId)
            .HasColumnName(Columns.DealerId)
            .HasColumnType("int")
            .IsRequired();

        builder.Property(t => t.QuestionnaireId)
            .HasColumnName(Columns.QuestionnaireId)
            .HasColumnType("uniqueidentifier")
            .IsRequired();

        // The column type and HasMaxLength both say 100; if the view's column length changes, both
        // must change together.
        builder.Property(t => t.QuestionnaireName)
            .HasColumnName(Columns.QuestionnaireName)
            .HasColumnType("nvarchar(100)")
            .HasMaxLength(100)
            .IsRequired();

        builder.Property(t => t.QuestionnaireLevel)
            .HasColumnName(Columns.QuestionnaireLevel)
            .HasColumnType("int")
            .IsRequired();

        builder.Property(t => t.QuestionnaireBusinessUnitId)
            .HasColumnName(Columns.QuestionnaireBusinessUnitId)
            .HasColumnType("int")
            .IsRequired();

        builder.Property(t => t.QuestionnaireRoleId)
            .HasColumnName(Columns.QuestionnaireRoleId)
            .HasColumnType("int")
            .IsRequired();

        // This mapping has no IsRequired call, so whether the column may be null follows the
        // property's own CLR type.
        builder.Property(t => t.QuestionnaireRoleName)
            .HasColumnName(Columns.QuestionnaireRoleName)
            .HasColumnType("nvarchar(100)")
            .HasMaxLength(100);

        // The two flag columns have no IsRequired call here, so the entity's property types decide
        // whether null is allowed.
        builder.Property(t => t.IsDbmEvaluation)
            .HasColumnName(Columns.IsDbmEvaluation)
            .HasColumnType("bit");

        builder.Property(t => t.IsDsmEvaluation)
            .HasColumnName(Columns.IsDsmEvaluation)
            .HasColumnType("bit");

        builder.Property(t => t.CreatedDateUtc)
            .HasColumnName(Columns.CreatedDateUtc)
            .HasColumnType("datetime2")
            .IsRequired();

        builder.Property(t => t.CreatedByUserAccountId)
            .HasColumnName(Columns.CreatedByUserAccountId)
            .HasColumnType("int")
            .IsRequired();

        // CompletedDateUtc is marked required, unlike the upload columns that follow it. This
        // configuration therefore expects a completion date on every row, while an upload date may
        // be missing.
        builder.Property(t => t.CompletedDateUtc)
            .HasColumnName(Columns.CompletedDateUtc)
            .HasColumnType("datetime2")
            .IsRequired();

        builder.Property(t => t.UploadedDateUtc)
            .HasColumnName(Columns.UploadedDateUtc)
            .HasColumnType("datetime2");

        builder.Property(t => t.UploadedByUserAccountId)
            .HasColumnName(Columns.UploadedByUserAccountId)
            .HasColumnType("int");

        builder.Property(t => t.EvaluationStatusId)
            .HasColumnName(Columns.EvaluationStatusId)
            .HasColumnType("int")
            .IsRequired();

        builder.Property(t => t.LatestEvaluationStatusDateUtc)
            .HasColumnName(Columns.LatestEvaluationStatusDateUtc)
            .HasColumnType("datetime2")
            .IsRequired();
    }

    /// <summary>
    /// Each value comes from nameof on the constant itself, so the string equals the constant's
    /// name; for example, EvaluationId yields "EvaluationId". Renaming a constant therefore renames
    /// the column that queries ask the view for.
    /// </summary>
    public readonly struct Columns
    {
        public const string EvaluationId = nameof(EvaluationId);
        public const string EvaluationTypeId = nameof(EvaluationTypeId);
        public const string DealerId = nameof(DealerId);
        public const string QuestionnaireId = nameof(QuestionnaireId);
        public const string QuestionnaireName = nameof(QuestionnaireName);
        public const string QuestionnaireLevel = nameof(QuestionnaireLevel);
        public const string QuestionnaireBusinessUnitId = nameof(QuestionnaireBusinessUnitId);
        public const string QuestionnaireRoleId = nameof(QuestionnaireRoleId);
        public const string QuestionnaireRoleName = nameof(QuestionnaireRoleName);
        public const string IsDbmEvaluation = nameof(IsDbmEvaluation);
        public const string IsDsmEvaluation = nameof(IsDsmEvaluation);
        public const string CreatedDateUtc = nameof(CreatedDateUtc);
        public const string CreatedByUserAccountId = nameof(CreatedByUserAccountId);
        public const string CompletedDateUtc = nameof(CompletedDateUtc);
        public const string UploadedDateUtc = nameof(UploadedDateUtc);
        public const string UploadedByUserAccountId = nameof(UploadedByUserAccountId);
        public const string EvaluationStatusId = nameof(EvaluationStatusId);
        public const string LatestEvaluationStatusDateUtc = nameof(LatestEvaluationStatusDateUtc);
    }

    /// <summary>
    /// Configure passes these values to ToView, which gives the fully qualified view name
    /// dbo.EvaluationList.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "EvaluationList";
    }
}
