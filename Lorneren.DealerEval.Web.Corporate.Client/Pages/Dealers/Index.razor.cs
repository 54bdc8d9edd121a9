/*
 * Backs the dealers page, a server-paged MudBlazor table filtered by business unit, search text,
 * dealer levels, zones, districts and evaluation statuses. Each change handler stores its
 * selection in a field and then asks the table to reload. The reload calls ServerReload, which
 * builds one search query from every stored filter plus the table's current page and sort.
 * Initialization must finish first: it takes the starting business unit from app state and imports
 * the JS module that the CSV export uses to save the file.
 */
using System.Net.Http;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Dealers;

[Route("/dealers")]
[Layout(typeof(MainLayout))]
public partial class Index
{
    [Inject]
    private TimeProvider TimeProvider { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;
    [Inject]
    private IDialogService DialogService { get; set; } = default!;
    [Inject]
    private HttpClient HttpClient { get; set; } = default!;
    [Inject]
    private AuthenticationStateProvider AuthState { get; set; } = default!;

    private MudTable<DealerViewModel> _table = new();
    private List<Levels> _selectedLevels = new();
    /// <summary>
    /// Stays null until the status filter first reports a change, so ServerReload reads it with a
    /// null check and falls back to empty status lists.
    /// </summary>
    private EvaluationStatusByType _selectedStatusesByType = null!;
    private List<ZoneByType> _selectedZones = new();
    private List<DistrictViewModel> _selectedDistricts = new();
    /// <summary>
    /// Set in OnInitializedAsync; ExportToCsvAsync passes it to FileUtil.SaveAs to trigger the
    /// browser download.
    /// </summary>
    private IJSObjectReference _jsModule = null!;
    private string _searchString = default!;
    private int _businessUnitId;
    
    [Inject]
    private IDealerService DealerService { get; set; } = default!;
    [Inject]
    private IState<AppState> State { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        // Only the starting value comes from shared state; OnBusinessUnitChanged later replaces
        // this local copy.
        _businessUnitId = State.Value.BusinessUnit.Value;
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
    }

    /// <summary>
    /// Selected zones and districts are split by manager type: Sales entries fill the Sales id
    /// lists, DBM entries fill the Dbm id lists, and any other type is left out of the query. The
    /// sort is sent as the label and direction joined by a space, for example "Name Ascending".
    /// </summary>
    private async Task<TableData<DealerViewModel>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        var response = await DealerService.SearchAsync(new Query()
        {
            BusinessUnitIds = [_businessUnitId],
            SearchCriteria = _searchString,
            DealerLevels = _selectedLevels.Select(x => x.Value).ToList(),
            SalesZoneIds = _selectedZones.Where(x => x.Type == ManagerType.Sales)
                .Select(z => z.Zone.Id)
                .ToList(),
            SalesDistrictIds = _selectedDistricts.Where(x => x.Type == ManagerType.Sales)
                .Select(d => d.Id)
                .ToList(),
            DbmZoneIds = _selectedZones.Where(x => x.Type == ManagerType.DBM)
                .Select(z => z.Zone.Id)
                .ToList(),
            DbmDistrictIds = _selectedDistricts.Where(x => x.Type == ManagerType.DBM)
                .Select(d => d.Id)
                .ToList(),
            DbmComplianceStatusIds = _selectedStatusesByType?.DbmEvaluationStatusIds ?? [],
            DsmComplianceStatusIds = _selectedStatusesByType?.DsmEvaluationStatusIds ?? [],
            OrderBy = $"{state.SortLabel} {state.SortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize
        });

        // TotalItems comes from the server's total count, not from the page's item count, so the
        // table can show every page.
        return new TableData<DealerViewModel>()
        {
            TotalItems = response.TotalRecords,
            Items = response.Items
        };
    }

    private async Task ExportToCsvAsync()
    {
        // Only a cancellation token is passed, so the export does not take the page's current
        // filters.
        var csv = await DealerService.GetCsvExportAsync(CancellationToken.None);
        // The name carries today's UTC date formatted as month-day-year.
        var fileName = $"DealersExport_{TimeProvider.GetUtcNow():MM-dd-yyyy}.csv";
        await FileUtil.SaveAs(_jsModule, fileName, csv);
    }
    
    private async Task SelectedLevelsChangedAsync(IEnumerable<Levels> selectedLevels)
    {
        _selectedLevels = selectedLevels.ToList();
        await RefreshData();
    }
    
    private async Task SelectedEvaluationStatusAndTypesChangedAsync(EvaluationStatusByType selectedValues)
    {
        _selectedStatusesByType = selectedValues;
         await RefreshData();
    }
    
    private async Task OnSearch(string text)
    {
        _searchString = text;
        await RefreshData();
    }
    
    private async Task RefreshData()
    {
        // Skips the reload when there is no table reference, so a handler that runs in that case
        // does nothing.
        if (_table is not null)
            await _table.ReloadServerData();
    }

    /// <summary>
    /// Only the id used by later queries changes here; the refresh then requeries with it.
    /// </summary>
    private async Task OnBusinessUnitChanged(BusinessUnits arg)
    {
        _businessUnitId = arg.Value;
        await RefreshData();
    }
    
    /// <summary>
    /// Zones and districts arrive together, so both lists are replaced before a single reload.
    /// </summary>
    private async Task SelectedZoneAndDistrictsChangedAsync((IEnumerable<ZoneByType> zones, IEnumerable<DistrictViewModel> districts) arg)
    {
        _selectedZones = arg.zones.ToList();
        _selectedDistricts = arg.districts.ToList();
        await RefreshData();
    }
}
