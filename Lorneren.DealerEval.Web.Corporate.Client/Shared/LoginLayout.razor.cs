/*
 * Layout that renders the MudBlazor theme, popover and snackbar providers, then places the page
 * body inside an extra-large, full-viewport-height container. The body is wrapped in an error
 * boundary that swaps it for a dense error alert when rendering fails.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared
{
    public class LoginLayout : LayoutComponentBase
    {
        [Inject] private TimeProvider TimeProvider { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IDispatcher Dispatcher { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private AuthenticationStateProvider AuthState { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            // Themes.DefaultTheme is the same theme object the other layouts pass, so pages look
            // alike whichever of these layouts hosts them.
            builder.AddComponentParameter(1, "Theme", Themes.DefaultTheme);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<MudPopoverProvider>(20);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\r\n");
            // Style forces the container to the full viewport height regardless of how much
            // content the page has.
            builder.OpenComponent<MudContainer>(5);
            builder.AddComponentParameter(6, "MaxWidth", MaxWidth.ExtraLarge);
            builder.AddComponentParameter(7, "Class", "my-4 pt-4");
            builder.AddComponentParameter(8, "Style", "height: 100vh;");
            // ChildContent is a nested fragment with its own builder, so the boundary's frames
            // must go to the lambda parameter, not the outer builder.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<ErrorBoundary>(10);
                container.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, Body)));
                // The exception argument is ignored and every failure shows the same fixed
                // message; the boundary stays in its error state because this layout never calls
                // Recover.
                container.AddAttribute(13, "ErrorContent", (RenderFragment<Exception>)(context => error =>
                {
                    error.OpenComponent<MudAlert>(14);
                    error.AddComponentParameter(15, "Severity", Severity.Error);
                    error.AddComponentParameter(16, "Dense", true);
                    error.AddComponentParameter(17, "Class", "my-2");
                    error.AddAttribute(18, "ChildContent", (RenderFragment)(alert =>
                        alert.AddContent(19, "Oops, sorry about that! An unexpected error has occurred.")));
                    error.CloseComponent();
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
