/*
 * Holds evaluation status IDs in separate Dsm and Dbm lists, both starting empty.
 */
namespace Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;

public class EvaluationStatusByType
{
    public List<int> DsmEvaluationStatusIds { get; set; } = new List<int>();
    public List<int> DbmEvaluationStatusIds { get; set; } = new List<int>();
}
