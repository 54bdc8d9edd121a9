/*
 * Dialog body for a cascaded MudBlazor dialog instance: Submit closes it with an Ok result
 * carrying true, and Cancel closes it as canceled.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public partial class ConfirmationDialog  
{
	[CascadingParameter]
	MudDialogInstance MudDialog { get; set; } = default!;

	[Parameter]
	public string? ContentText { get; set; }

	[Parameter]
	public string? ButtonText { get; set; }

	[Parameter]
	public Color Color { get; set; }

	private void Submit() => MudDialog.Close(DialogResult.Ok(true));

	private void Cancel() => MudDialog.Cancel();
}
