
/*
 * Plain request bodies for renaming a question group or category from one name to another, and a
 * two-field question summary.
 */
namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;

public class RenameQuestionGroupRequest
{
	public string FromName { get; set; }
	public string ToName { get; set; }
}

public class RenameQuestionCategoryRequest
{
	public string FromName { get; set; }
	public string ToName { get; set; }
}

public class QuestionnaireQuestionSummaryResponse
{
	public string QuestionnaireName { get; set; }
	public string QuestionDescription { get; set; }
}
