/*
 * Lookup of evaluation status names keyed by int, with inverse sets of the entities that point at
 * a status. DealerDetail refers to a status in five separate roles (three compliance statuses and
 * the latest DBM and DSM statuses), and each role has its own collection.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationStatus
{
    public int EvaluationStatusId { get; set; }

    public string EvaluationStatusName { get; set; } = null!;

    /// <summary>
    /// Each collection starts as an empty HashSet, so related rows can be added without a null
    /// check.
    /// </summary>
    public virtual ICollection<DealerDetail> DbmComplianceStatusDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual ICollection<DealerDetail> DealerComplianceStatusDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual ICollection<DealerDetail> DsmComplianceStatusDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual ICollection<EvaluationAnswer> EvaluationAnswers { get; set; } = new HashSet<EvaluationAnswer>();

    public virtual ICollection<EvaluationStatusHistory> EvaluationStatusHistories { get; set; } = new HashSet<EvaluationStatusHistory>();

    public virtual ICollection<DealerDetail> LatestDbmDealerDetails { get; set; } = new HashSet<DealerDetail>();

    public virtual ICollection<DealerDetail> LatestDsmDealerDetails { get; set; } = new HashSet<DealerDetail>();
}
