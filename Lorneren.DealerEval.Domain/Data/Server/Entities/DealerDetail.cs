/*
 * Per-dealer compliance summary keyed by DealerId. It holds the latest DBM and DSM evaluation id,
 * status id and key dates in two mirrored groups, followed by overall, DBM and DSM compliance
 * status ids and two compliance flags. Each status id has its own EvaluationStatus navigation.
 */
using System;

namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public class DealerDetail
{
    public int DealerId { get; set; }

    /// <summary>
    /// Nullable, so a dealer with no DBM evaluation can have no id, date or status in this group;
    /// the DSM group below works the same way.
    /// </summary>
    public Guid? LatestDbmEvaluationId { get; set; }

    public DateTime? LatestDbmEvaluationStatusDateUtc { get; set; }

    public DateTime? LatestDbmCompletedDateUtc { get; set; }

    public int? LatestDbmEvaluationStatusId { get; set; }

    public DateTime? LatestNotCompliantDbmEvaluationDateUtc { get; set; }

    public DateTime? LatestCompliantDbmEvaluationDateUtc { get; set; }

    public Guid? LatestDsmEvaluationId { get; set; }

    public DateTime? LatestDsmEvaluationStatusDateUtc { get; set; }

    public DateTime? LatestDsmCompletedDateUtc { get; set; }

    public int? LatestDsmEvaluationStatusId { get; set; }

    public DateTime? LatestNotCompliantDsmEvaluationDateUtc { get; set; }

    public DateTime? LatestCompliantDsmEvaluationDateUtc { get; set; }

    /// <summary>
    /// The three compliance status ids are required, unlike the nullable latest-status ids, so
    /// every row must name a status for the dealer, for DBM and for DSM.
    /// </summary>
    public int DealerComplianceStatusId { get; set; }

    public int DbmComplianceStatusId { get; set; }

    public int DsmComplianceStatusId { get; set; }

    public bool IsDbmCompliant { get; set; }

    public bool IsDsmCompliant { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    /// <summary>
    /// There are five EvaluationStatus navigations on this type. Evaluation exposes
    /// LatestDbmDealerDetails and LatestDsmDealerDetails as the inverse sides of the two
    /// latest-evaluation links.
    /// </summary>
    public virtual EvaluationStatus DbmComplianceStatusEvaluationStatus { get; set; } = null!;

    public virtual EvaluationStatus DealerComplianceStatusEvaluationStatus { get; set; } = null!;

    public virtual EvaluationStatus DsmComplianceStatusEvaluationStatus { get; set; } = null!;

    public virtual Evaluation? LatestDbmEvaluation { get; set; }

    public virtual EvaluationStatus? LatestDbmEvaluationStatus { get; set; }

    public virtual Evaluation? LatestDsmEvaluation { get; set; }

    public virtual EvaluationStatus? LatestDsmEvaluationStatus { get; set; }
}
