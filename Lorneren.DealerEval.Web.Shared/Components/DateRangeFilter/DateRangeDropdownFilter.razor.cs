/*
 * Passes a dropdown's selection on to the single-option date range handler, DateRangeChangedAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;

public partial class DateRangeDropdownFilter
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    private async Task SelectedDropdownValuesChangedAsync(IEnumerable<DateRangeOption> selectedValues)
    {
        // Only the first selected value is used; any others in the collection are ignored.
        var selectedOption = selectedValues.FirstOrDefault();
        await DateRangeChangedAsync(selectedOption);
    }
}
