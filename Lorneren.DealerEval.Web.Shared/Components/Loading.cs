/*
 * Renders a centered, indeterminate, primary-coloured progress circle with one line of body text
 * beneath it, padded and spaced by utility classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class Loading : ComponentBase
    {
        /// <summary>
        /// The default applies only when the parent sets nothing; a parent passing null gets the
        /// spinner with no text.
        /// </summary>
        [Parameter] public string LoadingText { get; set; } = "Loading...";

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex flex-column align-items-center justify-content-center gap-4 pa-16");
            __builder.OpenComponent<MudProgressCircular>(2);
            __builder.AddComponentParameter(3, "Color", Color.Primary);
            __builder.AddComponentParameter(4, "Indeterminate", true);
            __builder.CloseComponent();
            __builder.OpenComponent<MudText>(5);
            __builder.AddComponentParameter(6, "Typo", Typo.body1);
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(8, LoadingText);
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
