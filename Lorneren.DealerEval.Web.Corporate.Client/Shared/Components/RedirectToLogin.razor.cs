/*
 * Sends the visitor to the server login endpoint and renders only a Loading component while the
 * browser navigates away. OnInitialized passes the current absolute URI as returnUrl.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;


/// <summary>
/// Component to perform login via redirect.
/// </summary>
public class RedirectToLogin : ComponentBase
{
    [Inject]
    private TimeProvider TimeProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Loading>(0);
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        var returnUrl = NavigationManager.Uri;
        NavigationManager.NavigateTo($"/api/authorization/account/login?returnUrl={Uri.EscapeDataString(returnUrl)}", forceLoad: true);
    }
}
