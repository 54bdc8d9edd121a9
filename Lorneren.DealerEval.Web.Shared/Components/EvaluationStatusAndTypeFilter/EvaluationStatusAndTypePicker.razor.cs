/*
 * Code-behind for the evaluation status and type picker; it injects JavaScript interop, snackbar,
 * dialog and navigation services and takes its selection logic from
 * EvaluationStatusAndTypePickerBase.
 */
#nullable enable
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter;

public partial class EvaluationStatusAndTypePicker : EvaluationStatusAndTypePickerBase
{
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
}
