/*
 * Evaluation row paired with its latest status id and status date, and exposed through IEvaluation
 * and ISoftDeletable so that code written against those interfaces can use it. It also carries
 * copied questionnaire details, the dealer, and creation, completion, deletion and upload audit
 * fields, with reference properties for most related entities.
 */
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class MostRecentStatusEvaluation : IEvaluation, ISoftDeletable
{
    public Guid EvaluationId { get; set; }

    public int EvaluationTypeId { get; set; }

    public int DealerId { get; set; }

    public Guid QuestionnaireId { get; set; }

    public string QuestionnaireName { get; set; }

    public int QuestionnaireLevel { get; set; }

    public int QuestionnaireBusinessUnitId { get; set; }

    public int QuestionnaireRoleId { get; set; }

    public int QuestionnaireTypeId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public DateTime CompletedDateUtc { get; set; }

    /// <summary>
    /// CompletedByUserAccountId has no matching reference property here, unlike the creator,
    /// deleter and uploader.
    /// </summary>
    public int CompletedByUserAccountId { get; set; }

    /// <summary>
    /// Each deletion and upload date is a separate nullable column from its user id, so nothing in
    /// this class keeps a pair both null or both set.
    /// </summary>
    public DateTime? DeletedDateUtc { get; set; }

    public int? DeletedByUserAccountId { get; set; }

    public DateTime? UploadedDateUtc { get; set; }

    public int? UploadedByUserAccountId { get; set; }

    /// <summary>
    /// Together with LastEvaluationStatusDateUtc, this describes only the single latest status, not
    /// the whole trail.
    /// </summary>
    public int EvaluationStatusId { get; set; }

    public DateTime LastEvaluationStatusDateUtc { get; set; }

    public virtual UserAccount CreatedByUserAccount { get; set; }

    public virtual Dealer Dealer { get; set; }

    public virtual UserAccount DeletedByUserAccount { get; set; }

    public virtual ICollection<EvaluationAnswer> EvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual EvaluationType EvaluationType { get; set; }

    public virtual Questionnaire Questionnaire { get; set; }

    public virtual BusinessUnit QuestionnaireBusinessUnit { get; set; }

    public virtual Role QuestionnaireRole { get; set; }

    public virtual UserAccount UploadedByUserAccount { get; set; }
}
