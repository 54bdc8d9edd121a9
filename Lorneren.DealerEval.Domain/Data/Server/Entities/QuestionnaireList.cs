/*
 * Flat read row for listing questionnaires, with type, business unit and role names and the
 * creator's and updater's emails and names joined in, plus question counts for each category.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class QuestionnaireList
{
    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireTypeId { get; set; }

    public string QuestionnaireTypeName { get; set; } = null!;

    public int Level { get; set; }

    public int BusinessUnitId { get; set; }

    public string BusinessUnitName { get; set; } = null!;

    public int RoleId { get; set; }

    /// <summary>
    /// This row carries the status id only, with no matching status name.
    /// </summary>
    public int QuestionnaireStatusId { get; set; }

    public string RoleName { get; set; } = null!;

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public string CreatedByEmailAddress { get; set; } = null!;

    public string CreatedByName { get; set; }

    public int UpdatedByUserAccountId { get; set; }

    public string UpdatedByEmailAddress { get; set; } = null!;

    public string UpdatedByName { get; set; }

    /// <summary>
    /// The category counts are nullable, so null and 0 are distinct values; code that sums or
    /// displays them must handle null separately.
    /// </summary>
    public int? ExteriorQuestionCount { get; set; }

    public int? InteriorQuestionCount { get; set; }

    public int? SpecialProjectQuestionCount { get; set; }
}
