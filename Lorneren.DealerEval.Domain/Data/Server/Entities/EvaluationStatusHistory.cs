/*
 * One entry in an evaluation's status trail, recording the status it moved to, the user who set
 * it, when, and an optional reason; it implements ITrackCreatedBy alongside its CreatedBy fields.
 */
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationStatusHistory : ITrackCreatedBy
{
    public int EvaluationStatusHistoryId { get; set; }

    public Guid EvaluationId { get; set; }

    public int EvaluationStatusId { get; set; }

    public int CreatedByUserAccountId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    /// <summary>
    /// Nullable, so a status change can be stored without a reason.
    /// </summary>
    public string? ChangeReason { get; set; }

    public virtual UserAccount CreatedByUserAccount { get; set; }

    public virtual Evaluation Evaluation { get; set; }

    public virtual EvaluationStatus EvaluationStatus { get; set; }
}
