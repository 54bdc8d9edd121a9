/*
 * Flat read-only row for listing evaluations, with the questionnaire name, level, business unit,
 * role and role name copied in and the latest status and its date added; it has no reference
 * properties.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationList
{
    public Guid EvaluationId { get; set; }

    public int EvaluationTypeId { get; set; }

    public int DealerId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireLevel { get; set; }

    public int QuestionnaireBusinessUnitId { get; set; }

    public int QuestionnaireRoleId { get; set; }

    public string QuestionnaireRoleName { get; set; } = null!;

    /// <summary>
    /// These flags are nullable, so null is a third value distinct from false.
    /// </summary>
    public bool? IsDbmEvaluation { get; set; }

    public bool? IsDsmEvaluation { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public DateTime CompletedDateUtc { get; set; }

    /// <summary>
    /// The upload fields are nullable while CompletedDateUtc is not, so a listed evaluation always
    /// has a completion time but may have no upload recorded.
    /// </summary>
    public DateTime? UploadedDateUtc { get; set; }

    public int? UploadedByUserAccountId { get; set; }

    public int EvaluationStatusId { get; set; }

    public DateTime LatestEvaluationStatusDateUtc { get; set; }
}
