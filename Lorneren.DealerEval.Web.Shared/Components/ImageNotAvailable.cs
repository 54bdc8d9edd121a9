/*
 * Renders a centered placeholder: a large outlined "hide image" MudIcon in the default colour
 * above a caption reading "Image not available". It takes no parameters, so every instance looks
 * the same. The fixed sequence numbers 0 to 9 let Blazor's diff match frames between renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class ImageNotAvailable : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex flex-column align-items-center justify-content-center pa-4");
            __builder.OpenComponent<MudIcon>(2);
            __builder.AddComponentParameter(3, "Icon", Icons.Material.Outlined.HideImage);
            __builder.AddComponentParameter(4, "Size", Size.Large);
            __builder.AddComponentParameter(5, "Color", Color.Default);
            __builder.CloseComponent();
            __builder.OpenComponent<MudText>(6);
            __builder.AddComponentParameter(7, "Typo", Typo.caption);
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(9, "Image not available");
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
