/*
 * Renders a page heading as two stacked MudBlazor text elements: the Title in h6 typography and
 * the Description in body2 typography beneath it. The caller's Class is appended to the fixed
 * "page-title" class on the heading only, while the description always carries just
 * "page-description". Both texts are added as plain content, so a null Title or Description leaves
 * its element empty rather than removing it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class AppPageTitle : ComponentBase
    {
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Description { get; set; }
        [Parameter] public string Class { get; set; } = string.Empty;

        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private NavigationManager NavigationManager { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The integers passed to each builder call are sequence positions that Blazor uses to
            // diff successive renders, so each must stay constant and unique within this method.
            __builder.OpenComponent<MudBlazor.MudText>(0);
            __builder.AddComponentParameter(1, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
            // With the default empty Class this yields "page-title " with a trailing space; with
            // Class "mb-2" it yields "page-title mb-2".
            __builder.AddComponentParameter(2, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("page-title " + Class));
            // The text is supplied as MudText's ChildContent fragment so it renders inside that
            // component's own element.
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(4, Title);
            }));
            __builder.CloseComponent();
            // Emits a line break between the two components so the output markup has whitespace
            // between them.
            __builder.AddMarkupContent(5, "\r\n");
            __builder.OpenComponent<MudBlazor.MudText>(6);
            __builder.AddComponentParameter(7, "Typo", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.body2));
            __builder.AddComponentParameter(8, "Class", (object)"page-description");
            __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(10, Description);
            }));
            __builder.CloseComponent();
        }
    }
}
