/*
 * Holds one answer for display, with question text, notes, status as an EvaluationStatuses value,
 * sort position and photos. Photos appear both as plain URL strings and as
 * EvaluationAnswerImageModel objects, and both lists start empty.
 */
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationAnswerViewModel
{
	public Guid EvaluationAnswerId { get; set; }
	public string QuestionCategory { get; set; }
	public string QuestionGroup { get; set; }
	public string QuestionDescription { get; set; }
	public IList<string> PhotoUrls { get; set; } = [];
	public string Notes { get; set; }
	public EvaluationStatuses StatusId { get; set; }
	public int SortOrder { get; set; }
	public int NumberOfPhotos { get; set; }
	public string UpdatedReason { get; set; }
	public IList<EvaluationAnswerImageModel> Photos { get; set; } = [];
}
