/*
 * Maps the keyless QuestionnaireList type onto the dbo.QuestionnaireList view, which flattens a
 * questionnaire into one row: its type, level, business unit, role and status ids, creator and
 * updater details, and three question counts. Configure declares the view and keyless status, then
 * gives every column an explicit SQL type and string width, taking names from the nested Columns
 * and Table constants. Rows are read-only; nothing here is tracked or saved.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping;

public class QuestionnaireListMap : IEntityTypeConfiguration<QuestionnaireList>
{
    public void Configure(EntityTypeBuilder<QuestionnaireList> builder)
    {
        builder.ToView(Table.Name, Table.Schema);
        builder.HasNoKey();

        // QuestionnaireId is a uniqueidentifier column, unlike the int ids that follow.
        builder.Property(t => t.QuestionnaireId).HasColumnName(Columns.QuestionnaireId).HasColumnType("uniqueidentifier").IsRequired();
        builder.Property(t => t.QuestionnaireName).HasColumnName(Columns.QuestionnaireName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        builder.Property(t => t.QuestionnaireTypeId).HasColumnName(Columns.QuestionnaireTypeId).HasColumnType("int").IsRequired();
        builder.Property(t => t.QuestionnaireTypeName).HasColumnName(Columns.QuestionnaireTypeName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        builder.Property(t => t.Level).HasColumnName(Columns.Level).HasColumnType("int").IsRequired();
        builder.Property(t => t.BusinessUnitId).HasColumnName(Columns.BusinessUnitId).HasColumnType("int").IsRequired();
        builder.Property(t => t.BusinessUnitName).HasColumnName(Columns.BusinessUnitName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        builder.Property(t => t.RoleId).HasColumnName(Columns.RoleId).HasColumnType("int").IsRequired();
        // QuestionnaireStatusId is carried only as an int; for the type, business unit and role
        // the view supplies a matching name column, but not for the status.
        builder.Property(t => t.QuestionnaireStatusId).HasColumnName(Columns.QuestionnaireStatusId).HasColumnType("int").IsRequired();
        builder.Property(t => t.RoleName).HasColumnName(Columns.RoleName).HasColumnType("nvarchar(100)").HasMaxLength(100).IsRequired();
        // Both timestamps are required datetime2 columns here, while QuestionnaireHistoryListMap
        // leaves UpdatedDateUtc optional.
        builder.Property(t => t.CreatedDateUtc).HasColumnName(Columns.CreatedDateUtc).HasColumnType("datetime2").IsRequired();
        builder.Property(t => t.UpdatedDateUtc).HasColumnName(Columns.UpdatedDateUtc).HasColumnType("datetime2").IsRequired();
        builder.Property(t => t.CreatedByUserAccountId).HasColumnName(Columns.CreatedByUserAccountId).HasColumnType("int").IsRequired();
        builder.Property(t => t.CreatedByEmailAddress).HasColumnName(Columns.CreatedByEmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500).IsRequired();
        // CreatedByName and UpdatedByName are the only optional strings in this view, while the
        // matching email addresses are required.
        builder.Property(t => t.CreatedByName).HasColumnName(Columns.CreatedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);
        builder.Property(t => t.UpdatedByUserAccountId).HasColumnName(Columns.UpdatedByUserAccountId).HasColumnType("int").IsRequired();
        builder.Property(t => t.UpdatedByEmailAddress).HasColumnName(Columns.UpdatedByEmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500).IsRequired();
        builder.Property(t => t.UpdatedByName).HasColumnName(Columns.UpdatedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);
        // The three question counts omit IsRequired, so their nullability follows the entity's
        // property types.
        builder.Property(t => t.ExteriorQuestionCount).HasColumnName(Columns.ExteriorQuestionCount).HasColumnType("int");
        builder.Property(t => t.InteriorQuestionCount).HasColumnName(Columns.InteriorQuestionCount).HasColumnType("int");
        builder.Property(t => t.SpecialProjectQuestionCount).HasColumnName(Columns.SpecialProjectQuestionCount).HasColumnType("int");
    }

    /// <summary>
    /// Each constant must equal a view column name; EF Core does not check this when building the
    /// model, so a wrong one fails only when a query runs.
    /// </summary>
    public readonly struct Columns
    {
        public const string QuestionnaireId = "QuestionnaireId";
        public const string QuestionnaireName = "QuestionnaireName";
        public const string QuestionnaireTypeId = "QuestionnaireTypeId";
        public const string QuestionnaireTypeName = "QuestionnaireTypeName";
        public const string Level = "Level";
        public const string BusinessUnitId = "BusinessUnitId";
        public const string BusinessUnitName = "BusinessUnitName";
        public const string RoleId = "RoleId";
        public const string QuestionnaireStatusId = "QuestionnaireStatusId";
        public const string RoleName = "RoleName";
        public const string CreatedDateUtc = "CreatedDateUtc";
        public const string UpdatedDateUtc = "UpdatedDateUtc";
        public const string CreatedByUserAccountId = "CreatedByUserAccountId";
        public const string CreatedByEmailAddress = "CreatedByEmailAddress";
        public const string CreatedByName = "CreatedByName";
        public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";
        public const string UpdatedByEmailAddress = "UpdatedByEmailAddress";
        public const string UpdatedByName = "UpdatedByName";
        public const string ExteriorQuestionCount = "ExteriorQuestionCount";
        public const string InteriorQuestionCount = "InteriorQuestionCount";
        public const string SpecialProjectQuestionCount = "SpecialProjectQuestionCount";
    }

    /// <summary>
    /// The schema and name passed to ToView above; EF Core migrations do not create this view.
    /// </summary>
    public readonly struct Table
    {
        public const string Schema = "dbo";
        public const string Name = "QuestionnaireList";
    }
}
