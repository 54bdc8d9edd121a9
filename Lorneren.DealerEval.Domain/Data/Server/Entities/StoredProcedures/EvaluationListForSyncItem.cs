/*
 * Holds one row of the evaluation sync result. Questionnaire and creator details are flattened
 * into it, and answers and history arrive as text.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

public class EvaluationListForSyncItem
{
    public Guid EvaluationId { get; set; }

    public int EvaluationTypeId { get; set; }

    public int DealerId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireLevel { get; set; }

    public int QuestionnaireBusinessUnitId { get; set; }

    public int QuestionnaireRoleId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime? CompletedDateUtc { get; set; }

    public DateTime? UploadedDateUtc { get; set; }

    public string? CreatedByAuth0Id { get; set; }

    public string? CreatedByFirstName { get; set; }

    public string? CreatedByLastName { get; set; }

    public string? CreatedByEmailAddress { get; set; }

    public int EvaluationStatusId { get; set; }

    public DateTime LastEvaluationStatusDateUtc { get; set; }

    /// <summary>
    /// Answers and History are single non-null strings. The client Evaluation holds Answers and
    /// EvaluationHistories as owned collections, so these strings have to be turned into those
    /// collections when copied.
    /// </summary>
    public string Answers { get; set; } = null!;

    public string History { get; set; } = null!;
}
