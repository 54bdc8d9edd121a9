/*
 * A component base class with an injected JavaScript runtime, snackbar, dialog service and
 * navigation manager; the properties are private, so derived components cannot reach them.
 */
using System.Net.Http;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared;

public class _Imports : ComponentBase
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }
}
