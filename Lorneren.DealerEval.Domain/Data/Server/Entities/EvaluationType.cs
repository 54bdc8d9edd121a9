/*
 * Lookup of evaluation type names keyed by int, with the evaluations of each type held in an
 * initially empty set.
 */
namespace Lorneren.DealerEval.Domain.Data.Server.Entities;

public partial class EvaluationType
{
    public int EvaluationTypeId { get; set; }

    public string EvaluationTypeName { get; set; } = null!;

    public virtual ICollection<Evaluation> Evaluations { get; set; } = new HashSet<Evaluation>();
}
