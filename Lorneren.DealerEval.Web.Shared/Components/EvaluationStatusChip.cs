/*
 * Renders an evaluation status as a filled MudBlazor chip whose background colour is looked up
 * from EvaluationStatusId and whose text is either the caller's ChildContent or the status name.
 * BuildRenderTree opens a single MudChip, passes the size, class and colour style to it, and
 * supplies a child fragment that makes this choice each time the chip renders.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class EvaluationStatusChip : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    [Parameter]
    public int EvaluationStatusId { get; set; }

    [Parameter] public Size Size { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Defaults to "m-0" and is handed to the chip unchanged, so a caller who sets Class replaces
    /// the margin class instead of adding to it.
    /// </summary>
    [Parameter] public string Class { get; set; } = "m-0";

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudChip<string>>(0);
        __builder.AddComponentParameter(1, "Label", true);
        __builder.AddComponentParameter(2, "Class", Class);
        __builder.AddComponentParameter(3, "Size", Size);
        __builder.AddComponentParameter(4, "Variant", MudBlazor.Variant.Filled);
        // The hex colour returned for the status id is placed in an inline style, with white
        // uppercase text laid over it.
        __builder.AddComponentParameter(5, "Style", "background-color:" + EvaluationStatuses.GetStatusColorHexCodes(EvaluationStatusId) + ";color:white;text-transform: uppercase;");
        __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            if (ChildContent != null)
            {
                __builder2.AddContent(7, ChildContent);
            }
            else
            {
                // Reached only when no ChildContent is given; SmartEnum FromValue throws when no
                // status has this value, so an unknown id fails the render.
                __builder2.AddContent(8, global::Ardalis.SmartEnum.SmartEnum<global::Lorneren.DealerEval.Domain.Data.Server.Enums.EvaluationStatuses>.FromValue(EvaluationStatusId).Name);
            }
        }));
        __builder.CloseComponent();
    }
}
