/*
 * Carries one evaluation answer for a sync response: the question text, date window, photo rules
 * and fulfillment type it was built from, plus its notes, status and images.
 * EvaluationForSyncResponse holds a list of these in Answers.
 */
namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationAnswerForSyncResponse
{
	public Guid EvaluationAnswerId { get; set; }
	public Guid QuestionnaireQuestionId { get; set; }
	public string QuestionCategory { get; set; }
	public string QuestionGroup { get; set; }
	public string QuestionDescription { get; set; }
	public DateOnly? EffectiveDate { get; set; }
	public DateOnly? EndDate { get; set; }
	public bool IsRequired { get; set; }
	public bool IsPhotoRequired { get; set; }
	public int NumberOfPhotos { get; set; }
	/// <summary>
	/// There are four fixed instruction slots, and nothing here ties how many are filled to
	/// NumberOfPhotos.
	/// </summary>
	public string Photo1Instructions { get; set; }
	public string Photo2Instructions { get; set; }
	public string Photo3Instructions { get; set; }
	public string Photo4Instructions { get; set; }
	public int FulfillmentTypeId { get; set; }
	public string FulfillmentTypeName { get; set; }
	public string Notes { get; set; }
	public int? EvaluationStatusId { get; set; }
	public int SortOrder { get; set; }
	/// <summary>
	/// Starts as an empty list, so readers can enumerate it without a null check unless something
	/// assigns null.
	/// </summary>
	public IList<EvaluationAnswerImageForSyncResponse> AnswerImages { get; set; } = new List<EvaluationAnswerImageForSyncResponse>();
}
