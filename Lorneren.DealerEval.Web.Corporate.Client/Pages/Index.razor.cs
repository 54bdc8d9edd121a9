/*
 * Code-behind for the page at the site root, rendered inside the loading layout; its one handler
 * moves the user on to the start route. The injected properties start as null-forgiving
 * placeholders and are set by the Blazor container when the component is created.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages;

[Route("/")]
[Layout(typeof(Shared.LoadingLayout))]
public partial class Index
{
    [Inject] private TimeProvider TimeProvider { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;

    /// <summary>
    /// The click details are ignored. This only performs a client-side navigation to /start; no
    /// sign-in work happens in this method.
    /// </summary>
    private void Login(MouseEventArgs args)
        => this.NavigationManager.NavigateTo("/start");
}
