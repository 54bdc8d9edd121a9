/*
 * Shows a routed, authorized page of DSMs in a MudTable whose rows are fetched one page at a time
 * from the DSM service. Business unit, zone, district and dealer filters live in private fields.
 * Each change handler stores its new value and then asks the table to reload, which calls
 * ServerReloadAsync to build a search query from those fields. A dealer autocomplete searches
 * dealers by text. The CSV export saves the server's file through a JavaScript module imported
 * when the page initializes, so export relies on that import having completed.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using static Lorneren.DealerEval.Application.Features.DSMs.Queries.SearchDSMs;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.DSM;

[Authorize]
[Route("/dsms")]
[Layout(typeof(Shared.MainLayout))]
public partial class Index {
    [Inject]
    private TimeProvider TimeProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; } = null!;

    private MudTable<DSMViewModel> _tableRef = new ();
    private BusinessUnits _businessUnit;
    private IEnumerable<ZoneViewModel> _selectedZones = [];
    private IEnumerable<DistrictViewModel> _selectedDistricts = [];
    /// <summary>
    /// Holds the dealer filter; it is null while no dealer is selected, and OnDealerSelect sets it
    /// back to null when the selection is cleared.
    /// </summary>
    private int? _dealerId = null;
    /// <summary>
    /// Set once in OnInitializedAsync and passed to FileUtil.SaveAs by ExportToCsvAsync.
    /// </summary>
    private IJSObjectReference _jsModule = null!;

    [Inject]
    private IDSMService DSMService { get; set; } = null!;

    [Inject]
    private IDealerService DealerService { get; set; } = null!;

    [Inject]
    public IDispatcher DSMDetailStateDispatcher { get; set; } = null!;

    protected override async Task OnInitializedAsync() {
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
    }

    private async Task<TableData<DSMViewModel>> ServerReloadAsync(TableState state, CancellationToken cancellationToken) {
        // Falls back to the name sort when no column is sorted and to ascending when the direction
        // is None, so OrderBy always has a label and a direction, such as the name label followed
        // by " Ascending".
        var sortBy = state.SortLabel ?? DSMViewModel.NameSort.Label;
        var sortDirection = state.SortDirection == SortDirection.None ? SortDirection.Ascending : state.SortDirection;

        var query = new Query {
            OrderBy = $"{sortBy} {sortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize,
            BusinessUnitId = _businessUnit.Value,
            DealerId = _dealerId,
            ZoneIds = _selectedZones.Select(x => x.Id),
            DistrictIds = _selectedDistricts.Select(x => x.Id)
        };

        var queryResult = await DSMService.SearchDSMsAsync(query, cancellationToken);

        return new TableData<DSMViewModel> {
            TotalItems = queryResult.TotalRecords,
            Items = queryResult.Items
        };
    }

    private void BusinessUnitChanged(BusinessUnits businessUnit) {
        this._businessUnit = businessUnit;
        _tableRef?.ReloadServerData();
    }

    private void ZonesChanged(IEnumerable<ZoneViewModel> zones) {
        _selectedZones = zones;
        _tableRef?.ReloadServerData();
    }

    private void DistrictsChanged(IEnumerable<DistrictViewModel> districts) {
        _selectedDistricts = districts;
        _tableRef?.ReloadServerData();
    }

    private async Task<IEnumerable<DealerViewModel>> OnDealerSearchAsync(string searchString, CancellationToken cancellationToken) {
        // Null or empty text returns an empty list without calling the dealer service.
        if (string.IsNullOrEmpty(searchString)) {
            return new List<DealerViewModel>();
        }

        var query = new Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers.Query() {
            SearchCriteria = searchString,
            OrderBy = DealerViewModel.DealerSort.Label + " ascending"
        };

        var responses = await DealerService.SearchAsync(query);

        return responses.Items;
    }

    private Task OnDealerSelect(DealerViewModel dealer) {
        // A null dealer, which means the selection was cleared, removes the dealer filter before
        // the reload.
        _dealerId = dealer?.DealerId;

        return _tableRef?.ReloadServerData()!;
    }

    private async Task ExportToCsvAsync() {
        // The export request carries none of the page's filters, only a token that never cancels.
        var data = await DSMService.GetDSMCsvExportAsync(CancellationToken.None);
        // Names the file from the current UTC date in month-day-year order, taken from the
        // injected TimeProvider.
        var filename = $"DSMExport_{TimeProvider.GetUtcNow():MM-dd-yyyy}.csv";
        await FileUtil.SaveAs(_jsModule, filename, data);
    }
}
