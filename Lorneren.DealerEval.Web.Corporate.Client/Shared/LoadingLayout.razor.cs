/*
 * Layout that renders only the MudBlazor theme, popover and snackbar providers, followed by the
 * routed page body, with no surrounding container or error handling.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared
{
    public class LoadingLayout : LayoutComponentBase
    {
        [Inject] private TimeProvider TimeProvider { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IDispatcher Dispatcher { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// The providers come before Body so popovers and snackbars raised by the page have a host;
        /// no dialog provider is rendered, so this layout hosts no dialogs.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", Themes.DefaultTheme);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<MudPopoverProvider>(6);
            builder.CloseComponent();
            builder.OpenComponent<MudSnackbarProvider>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\r\n");
            // Body is added directly, so an exception thrown while rendering the page is not
            // caught here.
            builder.AddContent(5, Body);
        }
    }
}
