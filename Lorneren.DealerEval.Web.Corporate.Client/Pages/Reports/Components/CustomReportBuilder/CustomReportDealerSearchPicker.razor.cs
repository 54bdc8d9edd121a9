/*
 * Looks up dealers by free-text search and passes the one the user picks to the parent through
 * SelectedDealerChanged.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

public partial class CustomReportDealerSearchPicker
{
    [Parameter]
    public EventCallback<DealerViewModel> SelectedDealerChanged { get; set; }

    private DealerViewModel _selectedDealer;

    private async Task<IEnumerable<DealerViewModel>> OnDealerSearchAsync(string searchString, CancellationToken cancellationToken)
    {
        // Only the typed text is sent, with no zone or level filters, and results come back sorted
        // by label ascending.
        var dealers = (await DealerService.SearchAsync(new()
        {
            SearchCriteria = searchString,
            OrderBy = DealerViewModel.DealerSort.Label + " ascending",
            PageStart = null,
            PageSize = null,
        })).Items;
        
        return dealers;
    }

    private async void OnDealerSelect(DealerViewModel selectedDealer)
    {
        _selectedDealer = selectedDealer;
        // The callback is not awaited, so a failure in the parent's handler is not observed here.
        _ = SelectedDealerChanged.InvokeAsync(_selectedDealer);
    }
}
