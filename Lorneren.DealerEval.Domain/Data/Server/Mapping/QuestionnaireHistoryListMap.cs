/*
 * Maps the keyless QuestionnaireHistoryList type onto the dbo.QuestionnaireHistoryList view,
 * returning a questionnaire's id and name with an update time and the updating user's id and name.
 * Rows are read-only query results, and every column name comes from the nested Columns and Table
 * constants.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionnaireHistoryListMap : IEntityTypeConfiguration<QuestionnaireHistoryList>
{
    public void Configure(EntityTypeBuilder<QuestionnaireHistoryList> builder)
    {
        builder.ToView(Table.Name, Table.Schema);
        builder.HasNoKey();

        builder.Property(t => t.QuestionnaireId).HasColumnName(Columns.QuestionnaireId).HasColumnType("uniqueidentifier").IsRequired();
        builder.Property(t => t.QuestionnaireName).HasColumnName(Columns.QuestionnaireName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        // Unlike in QuestionnaireListMap, UpdatedDateUtc is not marked required here, so its
        // nullability follows the entity's property type.
        builder.Property(t => t.UpdatedDateUtc).HasColumnName(Columns.UpdatedDateUtc).HasColumnType("datetime2");
        builder.Property(t => t.UpdatedByUserAccountId).HasColumnName(Columns.UpdatedByUserAccountId).HasColumnType("int").IsRequired();
        // UpdatedByName is optional and capped at 501 characters, the same width
        // QuestionnaireListMap uses for its name columns.
        builder.Property(t => t.UpdatedByName).HasColumnName(Columns.UpdatedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);
    }

    public readonly struct Columns
    {
        public const string QuestionnaireId = "QuestionnaireId";
        public const string QuestionnaireName = "QuestionnaireName";
        public const string UpdatedDateUtc = "UpdatedDateUtc";
        public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";
        public const string UpdatedByName = "UpdatedByName";
    }

    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionnaireHistoryList";
    }
}
