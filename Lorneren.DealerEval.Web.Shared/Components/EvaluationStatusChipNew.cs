/*
 * Renders an evaluation status chip that takes its colour from EvaluationStatusId but its text
 * from StatusDisplay. The caller supplies the two values separately, so they must describe the
 * same status for the colour and label to match. The chip's class is fixed, and the text sits
 * inside a nested pair of divs.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class EvaluationStatusChipNew : ComponentBase
{
    [Parameter]
    public int EvaluationStatusId { get; set; }

    [Parameter] public string StatusDisplay { get; set; } 

    [Parameter] public Size Size { get; set; }
    private EvaluationStatuses _evaluationStatus => EvaluationStatuses.FromValue(EvaluationStatusId);

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudChip<string>>(0);
        builder.AddComponentParameter(1, "Label", true);
        // The class is fixed here and has no parameter, so callers cannot change the chip's margin
        // or styling class.
        builder.AddComponentParameter(2, "Class", "m-0 eval-status-chip");
        builder.AddComponentParameter(3, "Size", Size);
        builder.AddComponentParameter(4, "Variant", MudBlazor.Variant.Filled);
        // The colour is still derived from the id, not from StatusDisplay; an id with one status
        // and a label for another gives a mismatched chip.
        builder.AddComponentParameter(5, "Style", "background-color:" + EvaluationStatuses.GetStatusColorHexCodes(EvaluationStatusId) + ";color:white;text-transform: uppercase;");
        builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
        {
            // The outer div lays out its content as a flex row with a gap, and the inner div holds
            // the display text; a null StatusDisplay leaves the chip with no text.
            builder2.OpenElement(7, "div");
            builder2.AddAttribute(8, "class", "d-flex align-items-center gap-2 flex-row");
            builder2.OpenElement(9, "div");
            builder2.AddContent(10, StatusDisplay);
            builder2.CloseElement();
            builder2.CloseElement();
        }));
        builder.CloseComponent();
    }
}
