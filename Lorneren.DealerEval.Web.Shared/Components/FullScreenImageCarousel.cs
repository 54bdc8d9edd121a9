/*
 * Shows a set of images inside a dialog as a carousel. The images come from one of two sources:
 * ImageUrls, whose strings are used directly as image sources, or Images, whose base64 Content is
 * turned into a data URI by GetImageSrc. ImageUrls wins whenever it has any items. If neither
 * source has items, the dialog holds only an empty flex container. SelectedPhotoIndex picks the
 * starting slide and is written back as the user moves through the carousel. The second branch
 * uses the same sizing and the same arrow templates, but it does not set EnableSwipeGesture.
 */
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class FullScreenImageCarousel : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;
    /// <summary>
    /// When this sequence has at least one item, Images is ignored even if it is also set.
    /// </summary>
    [Parameter] public IEnumerable<string> ImageUrls { get; set; }
    /// <summary>
    /// Each item's Content is expected to hold base64 image data, and it is always labelled as PNG
    /// when it is turned into a source.
    /// </summary>
    [Parameter] public IEnumerable<EvaluationAnswerImageModel> Images { get; set; }
    /// <summary>
    /// Passed to the carousel as SelectedIndex, so a value of 2 opens on the third image; the
    /// user's navigation overwrites it locally until the parent supplies parameters again.
    /// </summary>
    [Parameter] public int SelectedPhotoIndex { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudBlazor.MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(2, "div");
            __builder2.AddAttribute(3, "style", "display:flex;align-content:center;justify-content:center");
            // Null and empty are handled the same way and fall through to the Images check. Any()
            // enumerates the sequence here, and the carousel enumerates it again.
            if (ImageUrls != null && ImageUrls.Any())
            {
                __builder2.OpenComponent<MudCarousel<string>>(4);
                __builder2.AddComponentParameter(5, "ItemsSource", ImageUrls);
                // With auto-cycling off, the slide changes only through the arrows, the bullets or
                // a swipe.
                __builder2.AddComponentParameter(6, "AutoCycle", false);
                __builder2.AddComponentParameter(7, "ShowArrows", true);
                __builder2.AddComponentParameter(8, "ShowBullets", true);
                __builder2.AddComponentParameter(9, "Class", "full-screen");
                __builder2.AddComponentParameter(10, "EnableSwipeGesture", true);
                // The carousel is held to a fixed 900 by 600 pixel box; each image is capped at
                // the same height and uses Contain fitting, so the whole picture stays visible
                // inside it.
                __builder2.AddComponentParameter(11, "Style", "height: 600px; width: 900px");
                __builder2.AddComponentParameter(12, "SelectedIndex", SelectedPhotoIndex);
                // The lambda stores the new index in the parameter property. Because the
                // callback's receiver is this component, it then re-renders and passes that index
                // back as SelectedIndex, which keeps the two in step.
                __builder2.AddComponentParameter(13, "SelectedIndexChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, __value => SelectedPhotoIndex = __value));
                // In this branch the template context is the URL string itself, and it goes
                // straight into Src.
                __builder2.AddAttribute(14, "ItemTemplate", (Microsoft.AspNetCore.Components.RenderFragment<string>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudImage>(15);
                    __builder3.AddComponentParameter(16, "ObjectFit", MudBlazor.ObjectFit.Contain);
                    __builder3.AddComponentParameter(17, "Src", context);
                    __builder3.AddComponentParameter(18, "Fluid", true);
                    __builder3.AddComponentParameter(19, "Style", "max-height: 600px;");
                    __builder3.AddComponentParameter(20, "ObjectPosition", MudBlazor.ObjectPosition.Center);
                    __builder3.CloseComponent();
                }));
                // This markup is used as the carousel's previous control. The div carries
                // MudBlazor icon-button classes so it looks like an icon button; HTML attribute
                // names ignore case, so "Class" acts as class.
                __builder2.AddAttribute(21, "PreviousButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(22, "div");
                    __builder3.AddAttribute(23, "Class", "mud-button-root mud-icon-button mud-icon-button-color-inherit mud-ripple mud-ripple-icon");
                    __builder3.OpenElement(24, "span");
                    __builder3.AddAttribute(25, "class", "mud-icon-button-label");
                    __builder3.OpenComponent<MudBlazor.MudIcon>(26);
                    __builder3.AddComponentParameter(27, "Class", "mud-ripple mud-ripple-icon mud-icon-button-size-medium skip");
                    // The icon is given as raw SVG path markup rather than a named icon constant,
                    // and it is drawn in the Secondary theme colour.
                    __builder3.AddComponentParameter(28, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.41 16.59L10.83 12l4.58-4.59L14 6l-6 6 6 6 1.41-1.41z\"/>");
                    __builder3.AddComponentParameter(29, "Color", MudBlazor.Color.Secondary);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }));
                // This is the next control, built the same way as the previous one with only the
                // SVG path changed, so any styling change has to be made in both templates.
                __builder2.AddAttribute(30, "NextButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(31, "div");
                    __builder3.AddAttribute(32, "Class", "mud-button-root mud-icon-button mud-icon-button-color-inherit mud-ripple mud-ripple-icon");
                    __builder3.OpenElement(33, "span");
                    __builder3.AddAttribute(34, "class", "mud-icon-button-label");
                    __builder3.OpenComponent<MudBlazor.MudIcon>(35);
                    __builder3.AddComponentParameter(36, "Class", "mud-ripple mud-ripple-icon mud-icon-button-size-medium skip");
                    __builder3.AddComponentParameter(37, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.59 16.59L13.17 12 8.59 7.41 10 6l6 6-6 6-1.41-1.41z\"/>");
                    __builder3.AddComponentParameter(38, "Color", MudBlazor.Color.Secondary);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }
            else if (Images != null && Images.Any())
            {
                // This branch is chosen only when ImageUrls is null or empty. It uses the same
                // size, index binding and arrow templates as the URL branch but sets no swipe
                // option.
                __builder2.OpenComponent<MudCarousel<EvaluationAnswerImageModel>>(39);
                __builder2.AddComponentParameter(40, "ItemsSource", Images);
                __builder2.AddComponentParameter(41, "AutoCycle", false);
                __builder2.AddComponentParameter(42, "ShowArrows", true);
                __builder2.AddComponentParameter(43, "ShowBullets", true);
                __builder2.AddComponentParameter(44, "Class", "full-screen");
                __builder2.AddComponentParameter(45, "Style", "height: 600px; width: 900px");
                __builder2.AddComponentParameter(46, "SelectedIndex", SelectedPhotoIndex);
                __builder2.AddComponentParameter(47, "SelectedIndexChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, __value => SelectedPhotoIndex = __value));
                __builder2.AddAttribute(48, "ItemTemplate", (Microsoft.AspNetCore.Components.RenderFragment<EvaluationAnswerImageModel>)((context) => (__builder3) =>
                {
                    __builder3.OpenComponent<MudBlazor.MudImage>(49);
                    __builder3.AddComponentParameter(50, "ObjectFit", MudBlazor.ObjectFit.Contain);
                    // Each model's Content is wrapped into a data URI here, because MudImage needs
                    // a source string and not raw base64.
                    __builder3.AddComponentParameter(51, "Src", GetImageSrc(context.Content));
                    __builder3.AddComponentParameter(52, "Fluid", true);
                    __builder3.AddComponentParameter(53, "Style", "max-height: 600px;");
                    __builder3.AddComponentParameter(54, "ObjectPosition", MudBlazor.ObjectPosition.Center);
                    __builder3.CloseComponent();
                }));
                __builder2.AddAttribute(55, "PreviousButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(56, "div");
                    __builder3.AddAttribute(57, "Class", "mud-button-root mud-icon-button mud-icon-button-color-inherit mud-ripple mud-ripple-icon");
                    __builder3.OpenElement(58, "span");
                    __builder3.AddAttribute(59, "class", "mud-icon-button-label");
                    __builder3.OpenComponent<MudBlazor.MudIcon>(60);
                    __builder3.AddComponentParameter(61, "Class", "mud-ripple mud-ripple-icon mud-icon-button-size-medium skip");
                    __builder3.AddComponentParameter(62, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.41 16.59L10.83 12l4.58-4.59L14 6l-6 6 6 6 1.41-1.41z\"/>");
                    __builder3.AddComponentParameter(63, "Color", MudBlazor.Color.Secondary);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }));
                __builder2.AddAttribute(64, "NextButtonTemplate", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenElement(65, "div");
                    __builder3.AddAttribute(66, "Class", "mud-button-root mud-icon-button mud-icon-button-color-inherit mud-ripple mud-ripple-icon");
                    __builder3.OpenElement(67, "span");
                    __builder3.AddAttribute(68, "class", "mud-icon-button-label");
                    __builder3.OpenComponent<MudBlazor.MudIcon>(69);
                    __builder3.AddComponentParameter(70, "Class", "mud-ripple mud-ripple-icon mud-icon-button-size-medium skip");
                    __builder3.AddComponentParameter(71, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.59 16.59L13.17 12 8.59 7.41 10 6l6 6-6 6-1.41-1.41z\"/>");
                    __builder3.AddComponentParameter(72, "Color", MudBlazor.Color.Secondary);
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }
            // Closes the flex wrapper in every case, so the dialog content is valid even when no
            // carousel was rendered.
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Builds a data URI by prefixing the content. For example, "abc" becomes
    /// "data:image/png;base64, abc", including the space after the comma. A null content
    /// concatenates as empty and gives only the prefix.
    /// </summary>
    private string GetImageSrc(string content)
    {
        return "data:image/png;base64, " + content;
    }

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
}
