/*
 * Describes a questionnaire as a nested tree: the questionnaire holds categories, each category
 * holds groups and each group holds questions. Only names identify categories and groups; they
 * have no ids of their own. Besides its own fields, each question carries both a
 * CategoryName/GroupName pair and a QuestionCategory/QuestionGroup pair, so a question can still
 * be read without its parent nodes.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Models;

public class QuestionnaireModel
{
	public Guid QuestionnaireId { get; set; }
	public string QuestionnaireName { get; set; }
	public int QuestionnaireTypeId { get; set; }
	public int Level { get; set; }
	public int BusinessUnitId { get; set; }
	public int RoleId { get; set; }
	public int QuestionnaireStatusId { get; set; }
	public DateTime CreatedDateUtc { get; set; }
	public DateTime UpdatedDateUtc { get; set; }
	public int CreatedByUserAccountId { get; set; }
	public int UpdatedByUserAccountId { get; set; }
	public string CreatedByName { get; set; }
	public string UpdatedByName { get; set; }
	public bool IsDeleted { get; set; }

	/// <summary>
	/// The list is not created here, so it stays null until whoever builds the model assigns it;
	/// the same holds for Groups and Questions.
	/// </summary>
	public IList<QuestionCategoryModel> Categories { get; set; }
}

public class QuestionCategoryModel
{
	public string CategoryName { get; set; }
	public IList<QuestionGroupModel> Groups { get; set; }
}

public class QuestionGroupModel
{
	public string GroupName { get; set; }
	public IList<QuestionModel> Questions { get; set; }
}

public class QuestionModel
{
	public string CategoryName { get; set; }

	public string GroupName { get; set; }

	public Guid QuestionnaireQuestionId { get; set; }

	public Guid QuestionnaireId { get; set; }

	public string QuestionCategory { get; set; }

	public string QuestionGroup { get; set; }

	public string QuestionDescription { get; set; }

	/// <summary>
	/// Both dates are nullable, so a question may have no start or no end date.
	/// </summary>
	public DateTime? EffectiveDate { get; set; }

	public DateTime? EndDate { get; set; }

	public bool IsRequired { get; set; }

	public bool IsPhotoRequired { get; set; }

	/// <summary>
	/// The four PhotoNInstructions fields give text for up to four photos; the count is kept here
	/// as a separate number.
	/// </summary>
	public int NumberOfPhotos { get; set; }

	public string? Photo1Instructions { get; set; }

	public string? Photo2Instructions { get; set; }

	public string? Photo3Instructions { get; set; }

	public string? Photo4Instructions { get; set; }

	public int FulfillmentTypeId { get; set; }

	public int QuestionStatusId { get; set; }

	public int SortOrder { get; set; }
}
