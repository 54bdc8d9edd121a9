/*
 * Renders one question group, with its answers sorted by SortOrder.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class EvaluationQuestionGroup
{
	[Parameter]
	public EvaluationOverviewGroupViewModel Group { get; set; } = default!;

	[Parameter]
	public bool ReadOnly { get; set; }

	[Parameter]
	public EvaluationOverviewViewModel EvaluationOverview { get; set; }

	/// <summary>
	/// Null, empty or whitespace names count as no group.
	/// </summary>
	private bool _isGroup => !string.IsNullOrWhiteSpace(Group.Name);

	/// <summary>
	/// Sorts anew and builds a new array on each access.
	/// </summary>
	private EvaluationAnswerViewModel[] OrderedAnswers => Group.EvaluationAnswers.OrderBy(ea => ea.SortOrder).ToArray();	
}
