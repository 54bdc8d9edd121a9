/*
 * Navigates to RedirectTo as soon as the component initializes and draws no markup of its own, so
 * placing it on a page sends the user straight to that address.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class RedirectToPage : ComponentBase
    {
        [Parameter] public string RedirectTo { get; set; }

        protected override void OnInitialized()
        {
            NavigationManager.NavigateTo(RedirectTo);
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
    }
}
