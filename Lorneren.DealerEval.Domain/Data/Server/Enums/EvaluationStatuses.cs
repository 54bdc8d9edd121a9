/*
 * Lists the evaluation statuses as a SmartEnum with integer values 1 to 7, maps each status to a
 * hex color for display, and exposes fixed subsets for picking an evaluation status or an answer
 * status. The static color lookup resolves an id through TryFromValue and then defers to the
 * instance method.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Data.Server.Enums;

public class EvaluationStatuses : SmartEnum<EvaluationStatuses>
{
    #region Statuses
    
    public static readonly EvaluationStatuses Compliant = new (nameof(Compliant), 1);
    public static readonly EvaluationStatuses InProcess = new (name:"In Process", 2);
    public static readonly EvaluationStatuses NotCompliant = new (name: "Not Compliant", 3);
    public static readonly EvaluationStatuses NoRecords = new (name: "No Records", 4);
    public static readonly EvaluationStatuses Override = new (nameof(Override), 5);
    public static readonly EvaluationStatuses NotApplicable = new (name: "Not Applicable", 6);
    public static readonly EvaluationStatuses Unanswered = new (nameof(Unanswered), 7);
    
    #endregion
    
    public EvaluationStatuses(string name, int value) : base(name, value)
    {
    }

    /// <summary>
    /// Ids with no status return DefaultColor instead of throwing; for example, 7 (Unanswered) and
    /// 99 both give #3090bf.
    /// </summary>
    public static string GetStatusColorHexCodes(int statusId)
    {
        if (TryFromValue(statusId, out var status))
        {
            return status.GetStatusColorHexCode();
        }
        return DefaultColor;
    }
    
    /// <summary>
    /// NoRecords and NotApplicable share the same grey, while InProcess and Unanswered reach the
    /// final return and get DefaultColor.
    /// </summary>
    public string GetStatusColorHexCode()
    {
        if (this == Compliant)
        {
            return "#08aa27";
        }
        if (this == NotCompliant)
        {
            return "#df1b21";
        }
        if (this == Override)
        {
            return "#090101";
        }
        if (this == NoRecords)
        {
            return "#8f8f8f";
        }
        if (this == NotApplicable)
        {
            return "#8f8f8f";
        }
        return DefaultColor;
    }

    /// <summary>
    /// Each of these properties builds a new list on every access, so a caller can change its copy
    /// without affecting other callers.
    /// </summary>
    public static IList<EvaluationStatuses> ListForEvaluation => new List<EvaluationStatuses>()
    {
        Compliant, InProcess, NotCompliant, NoRecords, Override
    };
    
    public static IList<EvaluationStatuses> ListForEvaluationAnswer => new List<EvaluationStatuses>()
    {
        Compliant, NotCompliant
    };
    
    /// <summary>
    /// Same as the answer list, with NotApplicable added as a third choice.
    /// </summary>
    public static IList<EvaluationStatuses> ListForEvaluationAnswerSpecialProject => new List<EvaluationStatuses>()
    {
        Compliant, NotCompliant, NotApplicable
    };

    private const string DefaultColor = "#3090bf";
}
