/*
 * Records one change to an answer field: the answer and question, the field name, its old and new
 * text values, who changed it, when in UTC and why.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationHistoryForSyncResponse
{
	public Guid EvaluationAnswerId { get; set; }
	public string QuestionDescription { get; set; }
	public string FieldName { get; set; }
	public string OldValue { get; set; }
	public string NewValue { get; set; }
	public string ChangedBy { get; set; }
	public DateTime ChangedDateUtc { get; set; }
	public string ChangeReason { get; set; }
}
