
/*
 * A flat view of one questionnaire question that holds the questionnaire name, the fulfilment type
 * and status names, audit names and emails, and an IsDeleted flag, so each row can be read without
 * joining other data.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class QuestionnaireQuestionForSyncResponse
{
	public Guid QuestionnaireId { get; set; }
	public Guid QuestionnaireQuestionId { get; set; }
	public string QuestionnaireName { get; set; }
	public string QuestionCategory { get; set; }
	public string QuestionGroup { get; set; }
	public string QuestionDescription { get; set; }
	/// <summary>
	/// These dates use DateOnly, unlike the DateTime dates in QuestionModel, so any time of day is
	/// dropped.
	/// </summary>
	public DateOnly? EffectiveDate { get; set; }
	public DateOnly? EndDate { get; set; }
	public bool IsRequired { get; set; }
	public bool IsPhotoRequired { get; set; }
	public int NumberOfPhotos { get; set; }
	public string? Photo1Instructions { get; set; }
	public string? Photo2Instructions { get; set; }
	public string? Photo3Instructions { get; set; }
	public string? Photo4Instructions { get; set; }
	/// <summary>
	/// Both the fulfilment type id and its name are carried, while the status is given only by
	/// name.
	/// </summary>
	public int FulfillmentTypeId { get; set; }
	public string FulfillmentTypeName { get; set; }
	public string QuestionStatusName { get; set; }
	public int SortOrder { get; set; }
	public DateTime CreatedDateUtc { get; set; }
	public DateTime UpdatedDateUtc { get; set; }
	public string? CreatedByEmailAddress { get; set; }
	public string? CreatedByName { get; set; }
	public string? UpdatedByEmailAddress { get; set; }
	public string? UpdatedByName { get; set; }
	public bool IsDeleted { get; set; }
}
