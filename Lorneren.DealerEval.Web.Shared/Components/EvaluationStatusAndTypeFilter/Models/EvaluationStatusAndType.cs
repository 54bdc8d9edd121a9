/*
 * Pairs an evaluation status with an evaluation type as an immutable value that compares by both
 * fields, so equal pairs match in sets and dictionary keys.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;

public class EvaluationStatusAndType
{
    public EvaluationStatuses Status { get; }
    public EvaluationTypes Type { get; }

    public EvaluationStatusAndType(EvaluationStatuses status, EvaluationTypes type)
    {
        Status = status;
        Type = type;
    }

    public override bool Equals(object obj)
    {
        if (obj is EvaluationStatusAndType other)
        {
            return Status == other.Status && Type == other.Type;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Equal pairs give equal sums, which keeps hashing consistent with Equals.
        return Status.GetHashCode() + Type.GetHashCode();
    }
}
