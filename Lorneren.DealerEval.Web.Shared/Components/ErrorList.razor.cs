/*
 * Shows error messages as a bulleted list inside an error-severity MudAlert, one item per message,
 * and renders nothing at all when Errors is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class ErrorList : ComponentBase
{
    [Inject] TimeProvider TimeProvider { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] ISnackbar Snackbar { get; set; } = null!;
    [Inject] IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] IDialogService DialogService { get; set; } = null!;
    [Inject] HttpClient HttpClient { get; set; }

    [Parameter] 
    public IEnumerable<string> Errors { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With a null Errors the null-conditional yields null, which is not equal to true, so null
        // and empty both skip the alert. Errors is read once by Any and again by the loop, so a
        // lazy sequence is enumerated twice.
        if (Errors?.Any() == true)
        {
            builder.OpenComponent<MudAlert>(0);
            builder.AddComponentParameter(1, "Severity", Severity.Error);
            builder.AddComponentParameter(2, "Class", "mb-4");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(alert =>
            {
                alert.OpenElement(4, "ul");
                alert.AddAttribute(5, "class", "validation-errors");
                foreach (var error in Errors)
                {
                    // Each message becomes its own list item. No key is set, so items are diffed
                    // in order as the loop reuses the same sequence numbers.
                    alert.OpenElement(6, "li");
                    alert.AddAttribute(7, "class", "validation-message");
                    alert.AddContent(8, error);
                    alert.CloseElement();
                }
                alert.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
