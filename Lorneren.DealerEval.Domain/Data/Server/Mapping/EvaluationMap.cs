/*
 * Configures how Entity Framework Core maps the Evaluation entity onto the dbo.Evaluation table.
 * Configure sets the primary key, each column's name and SQL Server type, which columns are
 * required, one database default, and ten foreign-key relationships, each with its inverse
 * collection and constraint name. It only calls the builder EF passes in and holds no state of its
 * own. The nested Columns and Table structs repeat the column and table names as constants for use
 * elsewhere, and the Table constants also feed ToTable.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class EvaluationMap : IEntityTypeConfiguration<Evaluation>
{
    public void Configure(EntityTypeBuilder<Evaluation> builder)
    {
        // Name and schema come from the nested Table constants; being const, they are compiled
        // into any assembly that reads them, which needs rebuilding after a change.
        builder.ToTable(Table.Name, Table.Schema);
        builder.HasKey(t => t.EvaluationId);

        builder.Property(t => t.EvaluationId)
            .IsRequired()
            .HasColumnName("EvaluationId")
            .HasColumnType("uniqueidentifier");

        builder.Property(t => t.EvaluationTypeId)
            .IsRequired()
            .HasColumnName("EvaluationTypeId")
            .HasColumnType("int");

        builder.Property(t => t.DealerId)
            .IsRequired()
            .HasColumnName("DealerId")
            .HasColumnType("int");

        builder.Property(t => t.QuestionnaireId)
            .IsRequired()
            .HasColumnName("QuestionnaireId")
            .HasColumnType("uniqueidentifier");

        // HasColumnType fixes the database column at nvarchar(100) while HasMaxLength gives EF the
        // same 100-character limit in its own model; keep the two numbers equal when either
        // changes.
        builder.Property(t => t.QuestionnaireName)
            .IsRequired()
            .HasColumnName("QuestionnaireName")
            .HasColumnType("nvarchar(100)")
            .HasMaxLength(100);

        builder.Property(t => t.QuestionnaireLevel)
            .IsRequired()
            .HasColumnName("QuestionnaireLevel")
            .HasColumnType("int");

        builder.Property(t => t.QuestionnaireBusinessUnitId)
            .IsRequired()
            .HasColumnName("QuestionnaireBusinessUnitId")
            .HasColumnType("int");

        builder.Property(t => t.QuestionnaireRoleId)
            .IsRequired()
            .HasColumnName("QuestionnaireRoleId")
            .HasColumnType("int");

        // When a new Evaluation is inserted with QuestionnaireTypeId still at the int default 0,
        // EF leaves the column out of the INSERT and the database default applies, so the row is
        // stored with 1; any non-zero value is sent as set.
        builder.Property(t => t.QuestionnaireTypeId)
            .IsRequired()
            .HasColumnName("QuestionnaireTypeId")
            .HasColumnType("int")
            .HasDefaultValue(1);

        // datetime2 stores neither an offset nor a DateTimeKind, so the Utc in these names is a
        // convention only and values read back arrive with DateTimeKind.Unspecified.
        builder.Property(t => t.CreatedDateUtc)
            .IsRequired()
            .HasColumnName("CreatedDateUtc")
            .HasColumnType("datetime2");

        builder.Property(t => t.CreatedByUserAccountId)
            .IsRequired()
            .HasColumnName("CreatedByUserAccountId")
            .HasColumnType("int");

        builder.Property(t => t.CompletedDateUtc)
            .IsRequired()
            .HasColumnName("CompletedDateUtc")
            .HasColumnType("datetime2");

        builder.Property(t => t.CompletedByUserAccountId)
            .IsRequired()
            .HasColumnName("CompletedByUserAccountId")
            .HasColumnType("int");

        // No IsRequired from here to the last column, so each column's nullability follows its
        // property's CLR type: a DateTime? or int? property gives a nullable column.
        builder.Property(t => t.DeletedDateUtc)
            .HasColumnName("DeletedDateUtc")
            .HasColumnType("datetime2");

        builder.Property(t => t.DeletedByUserAccountId)
            .HasColumnName("DeletedByUserAccountId")
            .HasColumnType("int");

        builder.Property(t => t.UploadedDateUtc)
            .HasColumnName("UploadedDateUtc")
            .HasColumnType("datetime2");

        builder.Property(t => t.UploadedByUserAccountId)
            .HasColumnName("UploadedByUserAccountId")
            .HasColumnType("int");

        // Each HasOne/WithMany pairs one navigation with one inverse collection and one foreign
        // key, which keeps the several links to user accounts apart; the constraint names are the
        // names EF gives these foreign keys in the schema it generates.
        builder.HasOne(t => t.CompletedByUserAccount)
            .WithMany(t => t.CompletedByEvaluations)
            .HasForeignKey(d => d.CompletedByUserAccountId)
            .HasConstraintName("FK_Evaluation_CompletedByUserAccount");

        builder.HasOne(t => t.CreatedByUserAccount)
            .WithMany(t => t.CreatedByEvaluations)
            .HasForeignKey(d => d.CreatedByUserAccountId)
            .HasConstraintName("FK_Evaluation_CreatedByUserAccount");

        builder.HasOne(t => t.Dealer)
            .WithMany(t => t.Evaluations)
            .HasForeignKey(d => d.DealerId)
            .HasConstraintName("FK_Evaluation_Dealer");

        // Whether this relationship and the uploaded one are optional follows from their
        // foreign-key properties: a nullable int lets an evaluation have no deleting or uploading
        // user.
        builder.HasOne(t => t.DeletedByUserAccount)
            .WithMany(t => t.DeletedByEvaluations)
            .HasForeignKey(d => d.DeletedByUserAccountId)
            .HasConstraintName("FK_Evaluation_DeletedByUserAccount");

        builder.HasOne(t => t.EvaluationType)
            .WithMany(t => t.Evaluations)
            .HasForeignKey(d => d.EvaluationTypeId)
            .HasConstraintName("FK_Evaluation_EvaluationType");

        builder.HasOne(t => t.Questionnaire)
            .WithMany(t => t.Evaluations)
            .HasForeignKey(d => d.QuestionnaireId)
            .HasConstraintName("FK_Evaluation_Questionnaire");

        builder.HasOne(t => t.QuestionnaireBusinessUnit)
            .WithMany(t => t.QuestionnaireEvaluations)
            .HasForeignKey(d => d.QuestionnaireBusinessUnitId)
            .HasConstraintName("FK_Evaluation_QuestionnaireBusinessUnit");

        builder.HasOne(t => t.QuestionnaireRole)
            .WithMany(t => t.QuestionnaireEvaluations)
            .HasForeignKey(d => d.QuestionnaireRoleId)
            .HasConstraintName("FK_Evaluation_QuestionnaireRole");

        builder.HasOne(t => t.QuestionnaireType)
            .WithMany(t => t.Evaluations)
            .HasForeignKey(d => d.QuestionnaireTypeId)
            .HasConstraintName("FK_Evaluation_QuestionnaireType");

        builder.HasOne(t => t.UploadedByUserAccount)
            .WithMany(t => t.UploadedByEvaluations)
            .HasForeignKey(d => d.UploadedByUserAccountId)
            .HasConstraintName("FK_Evaluation_UploadedByUserAccount");
    }

    /// <summary>
    /// Column-name constants mirroring the HasColumnName strings in Configure; Configure does not
    /// read them, so renaming a column means changing both places.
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
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "Evaluation";
    }
}
