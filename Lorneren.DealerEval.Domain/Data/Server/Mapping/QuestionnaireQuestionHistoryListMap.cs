/*
 * Maps the keyless QuestionnaireQuestionHistoryList entity onto the dbo view of the same name,
 * fixing each column's name and SQL type. Because it maps to a view and has no key, EF Core can
 * query it but does not track or save its rows, and migrations do not create the view.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class QuestionnaireQuestionHistoryListMap : IEntityTypeConfiguration<QuestionnaireQuestionHistoryList>
    {
        public void Configure(EntityTypeBuilder<QuestionnaireQuestionHistoryList> builder)
        {
            builder
                .ToView("QuestionnaireQuestionHistoryList", "dbo");

            // Without a key EF Core performs no identity resolution, so two identical view rows
            // come back as two separate objects rather than one.
            builder
                .HasNoKey();

            builder
                .Property(t => t.QuestionnaireId)
                .HasColumnName("QuestionnaireId")
                .HasColumnType("uniqueidentifier")
                .IsRequired();

            builder
                .Property(t => t.QuestionnaireQuestionId)
                .HasColumnName("QuestionnaireQuestionId")
                .HasColumnType("uniqueidentifier")
                .IsRequired();

            // Not marked required, like UpdatedByName below, so its nullability follows the
            // entity's property type.
            builder
                .Property(t => t.UpdatedDateUtc)
                .HasColumnName("UpdatedDateUtc")
                .HasColumnType("datetime");

            builder
                .Property(t => t.UpdatedByUserAccountId)
                .HasColumnName("UpdatedByUserAccountId")
                .HasColumnType("int")
                .IsRequired();

            builder
                .Property(t => t.UpdatedByName)
                .HasColumnName("UpdatedByName")
                .HasColumnType("nvarchar(501)")
                .HasMaxLength(501);
        }

        public readonly struct Table
        {
            public const string Schema = "dbo";

            public const string Name = "QuestionnaireQuestionHistoryList";
        }

        /// <summary>
        /// Mirrors the names used in Configure, which still passes string literals, so renaming a
        /// column needs both places changed.
        /// </summary>
        public readonly struct Columns
        {
            public const string QuestionnaireId = "QuestionnaireId";

            public const string QuestionnaireQuestionId = "QuestionnaireQuestionId";

            public const string UpdatedDateUtc = "UpdatedDateUtc";

            public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";

            public const string UpdatedByName = "UpdatedByName";
        }
    }
}
