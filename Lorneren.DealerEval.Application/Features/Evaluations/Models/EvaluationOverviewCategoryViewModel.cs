/*
 * Groups question groups under a category name and counts the compliant and the not-compliant
 * answers across all of them. Answers with any other status count toward neither total.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Models;

public class EvaluationOverviewCategoryViewModel
{
	public string Name { get; set; }
	public List<EvaluationOverviewGroupViewModel> QuestionGroups { get; set; }
	public int CompliantAnswerCount => CountAnswersWithStatus(EvaluationStatuses.Compliant);
	public int NotCompliantAnswerCount => CountAnswersWithStatus(EvaluationStatuses.NotCompliant);

	/// <summary>
	/// Recomputed on each read, this throws if QuestionGroups or any group's EvaluationAnswers is
	/// null, since neither has a default.
	/// </summary>
	private int CountAnswersWithStatus(EvaluationStatuses status)
	{
		return QuestionGroups
			.SelectMany(group => group.EvaluationAnswers)
			.Where(answer => answer.StatusId == status)
            .Count();
	}
}
