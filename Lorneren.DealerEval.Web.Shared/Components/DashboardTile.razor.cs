/*
 * Clickable tile showing an image, a title and an optional badge, which navigates to Url when
 * clicked.
 */
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class DashboardTile
{
	[Inject]
	private NavigationManager NavigationManager { get; set; } = default!;

	[Parameter]
	public string ImageUrl { get; set; } = default!;

	[Parameter]
	public string Url { get; set; } = default!;

	[Parameter]
	public string Title { get; set; } = default!;

	[Parameter]
	public bool Disabled { get; set; }

	[Parameter]
	public bool ShowBadge { get; set; }

	[Parameter]
	public string? BadgeText { get; set; }

	private void OnClick()
	{
		// A disabled tile ignores clicks, so no navigation happens.
		if (Disabled) return;

		NavigationManager.NavigateTo(uri: Url);
	}
}
