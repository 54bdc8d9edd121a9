/*
 * Maps the EvaluationUpload entity onto a flat row in the stage schema. Each row holds session and
 * evaluation GUIDs, dealer and questionnaire details, the answers text and three timestamps. Every
 * mapped column is marked required. Only the key is generated by the database, and only the
 * questionnaire type has a database default. The nested Table and Columns constants supply the
 * names that Configure passes to the builder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class EvaluationUploadMap : IEntityTypeConfiguration<EvaluationUpload>
    {
        public readonly struct Table
        {
            /// <summary>
            /// ToTable uses this schema, so the table is created and queried as
            /// stage.EvaluationUpload rather than under dbo.
            /// </summary>
            public const string Schema = "stage";

            public const string Name = "EvaluationUpload";
        }

        /// <summary>
        /// Each constant matches its property name, so changing one renames only the database
        /// column, not the property.
        /// </summary>
        public readonly struct Columns
        {
            public const string EvaluationUploadId = "EvaluationUploadId";

            public const string SessionId = "SessionId";

            public const string EvaluationId = "EvaluationId";

            public const string EvaluationTypeId = "EvaluationTypeId";

            public const string DealerId = "DealerId";

            public const string QuestionnaireId = "QuestionnaireId";

            public const string QuestionnaireName = "QuestionnaireName";

            public const string QuestionnaireLevel = "QuestionnaireLevel";

            public const string QuestionnaireBusinessUnitId = "QuestionnaireBusinessUnitId";

            public const string QuestionnaireRoleId = "QuestionnaireRoleId";

            public const string QuestionnaireTypeId = "QuestionnaireTypeId";

            public const string Answers = "Answers";

            public const string CreatedDateUtc = "CreatedDateUtc";

            public const string CreatedByAuth0Id = "CreatedByAuth0Id";

            public const string CompletedDateUtc = "CompletedDateUtc";

            public const string UploadedDateUtc = "UploadedDateUtc";
        }

        public void Configure(EntityTypeBuilder<EvaluationUpload> builder)
        {
            builder.ToTable(EvaluationUploadMap.Table.Name, EvaluationUploadMap.Table.Schema);

            // The key is generated on add, so a new upload is inserted with its id left unset, and
            // EF Core reads the database value back after saving.
            builder.HasKey(t => t.EvaluationUploadId);

            // Properties
            builder.Property(t => t.EvaluationUploadId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.EvaluationUploadId)
                .HasColumnType("int")
                .ValueGeneratedOnAdd();

            // SessionId and EvaluationId are stored as uniqueidentifier with no value generation,
            // so the caller has to set them before saving.
            builder.Property(t => t.SessionId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.SessionId)
                .HasColumnType("uniqueidentifier");

            builder.Property(t => t.EvaluationId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.EvaluationId)
                .HasColumnType("uniqueidentifier");

            builder.Property(t => t.EvaluationTypeId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.EvaluationTypeId)
                .HasColumnType("int");

            builder.Property(t => t.DealerId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.DealerId)
                .HasColumnType("int");

            builder.Property(t => t.QuestionnaireId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireId)
                .HasColumnType("uniqueidentifier");

            // HasMaxLength records in the model the same 100-character limit that nvarchar(100)
            // sets in the database. Longer names are rejected by the database when saving.
            builder.Property(t => t.QuestionnaireName)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireName)
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100);

            builder.Property(t => t.QuestionnaireLevel)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireLevel)
                .HasColumnType("int");

            builder.Property(t => t.QuestionnaireBusinessUnitId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireBusinessUnitId)
                .HasColumnType("int");

            builder.Property(t => t.QuestionnaireRoleId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireRoleId)
                .HasColumnType("int");

            // The column gets a database default of 1. EF Core leaves the property out of the
            // INSERT while it still holds the CLR default, so an upload saved with
            // QuestionnaireTypeId 0 is stored as 1, while a value of 2 is stored as 2.
            builder.Property(t => t.QuestionnaireTypeId)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.QuestionnaireTypeId)
                .HasColumnType("int")
                .HasDefaultValue(1);

            // Answers has no length limit, so the whole answer text fits in one row. It is still
            // required, so null is rejected.
            builder.Property(t => t.Answers)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.Answers)
                .HasColumnType("nvarchar(max)");

            // The three timestamps are datetime2, which stores no offset, so the Utc in their
            // names is upheld only by the code that sets them.
            builder.Property(t => t.CreatedDateUtc)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.CreatedDateUtc)
                .HasColumnType("datetime2");

            // The creator id allows up to 250 characters, more than the 100 allowed for the name
            // columns.
            builder.Property(t => t.CreatedByAuth0Id)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.CreatedByAuth0Id)
                .HasColumnType("nvarchar(250)")
                .HasMaxLength(250);

            builder.Property(t => t.CompletedDateUtc)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.CompletedDateUtc)
                .HasColumnType("datetime2");

            builder.Property(t => t.UploadedDateUtc)
                .IsRequired()
                .HasColumnName(EvaluationUploadMap.Columns.UploadedDateUtc)
                .HasColumnType("datetime2");
        }
    }
}
