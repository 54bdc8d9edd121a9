/*
 * Collapsible category section that subscribes to the cascaded overview's expand-all and
 * collapse-all events, so one control can open or close all subscribed categories.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class EvaluationQuestionCategory
{
	private bool _isExpanded;

	[CascadingParameter]
	public EvaluationOverview OverviewComponent { get; set; }

	[Parameter]
	public EvaluationOverviewCategoryViewModel Category { get; set; } = default!;

	[Parameter]
	public bool ReadOnly { get; set; }

	[Parameter]
	public EvaluationOverviewViewModel EvaluationOverview { get; set; }

	protected override void OnInitialized()
	{
		// OverviewComponent must be supplied as a cascading value, otherwise dereferencing it here
		// fails.
		OverviewComponent.OnExpandAll += ExpandAll;
		OverviewComponent.OnCollapseAll += CollapseAll;
	}

	private void ToggleIsExpanded()
	{
		_isExpanded = !_isExpanded;
	}

	public void Refresh()
	{
		StateHasChanged();
	}

	/// <summary>
	/// Only sets the flag; Refresh or a later render makes the change visible.
	/// </summary>
	private void ExpandAll(object sender, EventArgs e)
	{
		_isExpanded = true;
	}

	private void CollapseAll(object sender, EventArgs e)
	{
		_isExpanded = false;
	}
}
