/*
 * Extends EvaluationViewModel with questionnaire level, role and business unit, the category,
 * group and answer tree, an answer lookup by id and a dealer label.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using System.Linq;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationOverviewViewModel : EvaluationViewModel
{
	public string QuestionnaireLevel { get; set; }
	public Roles QuestionnaireRole { get; set; }
	public BusinessUnits QuestionnaireBusinessUnit { get; set; }
	public List<EvaluationOverviewCategoryViewModel> QuestionCategories { get; set; } = [];
	public bool IsDealerApp { get; set; }

	/// <summary>
	/// Walks categories, then groups, then answers in list order and returns the first answer with
	/// a matching id, or null if none matches.
	/// </summary>
	public EvaluationAnswerViewModel GetAnswerById(Guid answerId)
	{
		return QuestionCategories
			.SelectMany(category => category.QuestionGroups)
			.SelectMany(group => group.EvaluationAnswers)
			.FirstOrDefault(answer => answer.EvaluationAnswerId == answerId);
	}

    public string DealerDisplay
    {
        get
        {
            // DateTime.MinValue counts as no completion date; any later value is appended as
            // MM/dd/yyyy in parentheses, where "/" takes the current culture's date separator.
            if (CompletedDateUtc > DateTime.MinValue)
                return DealerName + " (" + CompletedDateUtc.ToString("MM/dd/yyyy") + ")";
            else
                return DealerName;
        }
    }
}
