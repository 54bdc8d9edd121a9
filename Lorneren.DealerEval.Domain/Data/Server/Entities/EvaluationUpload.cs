/*
 * Snapshot of an evaluation as received in an upload session: questionnaire details are copied in
 * as plain values, and the answers are kept as one nullable string rather than as related rows.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationUpload
{
    public int EvaluationUploadId { get; set; }

    public Guid SessionId { get; set; }

    public Guid EvaluationId { get; set; }

    public int EvaluationTypeId { get; set; }

    public int DealerId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; } = null!;

    public int QuestionnaireLevel { get; set; }

    public int QuestionnaireBusinessUnitId { get; set; }

    public int QuestionnaireRoleId { get; set; }

    public int QuestionnaireTypeId { get; set; }

    public string? Answers { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    /// <summary>
    /// The creator is held as Auth0 identifier text rather than a UserAccountId, unlike the other
    /// user references in these entities.
    /// </summary>
    public string CreatedByAuth0Id { get; set; } = null!;

    public DateTime CompletedDateUtc { get; set; }

    public DateTime UploadedDateUtc { get; set; }
}
