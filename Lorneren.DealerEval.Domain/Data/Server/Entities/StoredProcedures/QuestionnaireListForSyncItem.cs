/*
 * Holds one row of the questionnaire sync result. It carries type, business unit and role as ids
 * with names, plus audit dates and authors, and the questions as one string.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

public class QuestionnaireListForSyncItem
{
    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireTypeId { get; set; }

    public string QuestionnaireTypeName { get; set; } = null!;

    public int Level { get; set; }

    public int BusinessUnitId { get; set; }

    public string BusinessUnitName { get; set; } = null!;

    public int RoleId { get; set; }

    public string RoleName { get; set; } = null!;

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public string? CreatedByEmailAddress { get; set; }

    public string? CreatedByName { get; set; }

    public string? UpdatedByEmailAddress { get; set; }

    public string? UpdatedByName { get; set; }

    /// <summary>
    /// The client Questionnaire stores Questions as an owned JSON collection, so this string has to
    /// be turned into that collection.
    /// </summary>
    public string Questions { get; set; } = null!;
}
