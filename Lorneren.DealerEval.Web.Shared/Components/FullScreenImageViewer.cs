/*
 * Shows one image centred inside a dialog. The source is ImageSrc when it is non-empty; otherwise
 * a PNG data URI is built from Image.Content.
 */
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class FullScreenImageViewer : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public string ImageSrc { get; set; }
    [Parameter] public EvaluationAnswerImageModel Image { get; set; }
    /// <summary>
    /// Evaluated on every render. At least one input must be supplied, because when ImageSrc is
    /// null or empty and Image is null, reading Image.Content throws.
    /// </summary>
    private string _imageSrc => string.IsNullOrEmpty(ImageSrc) ? "data:image/png;base64, " + Image.Content : ImageSrc;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(2, "div");
            // The flex container centres the image horizontally within the dialog content.
            __builder2.AddAttribute(3, "style", "display:flex;align-content:center;justify-content:center");
            __builder2.OpenComponent<MudBlazor.MudImage>(4);
            __builder2.AddComponentParameter(5, "Src", _imageSrc);
            // Fluid lets the image scale down to the width of the dialog instead of overflowing
            // it.
            __builder2.AddComponentParameter(6, "Fluid", true);
            __builder2.AddComponentParameter(7, "ObjectPosition", MudBlazor.ObjectPosition.Center);
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
}
