/*
 * Lets the user narrow dealers by level, zone, district and state, then choose dealers from what
 * matches. Each filter handler stores its input, with zones and districts split into Sales and DBM
 * sets, and then runs a search through a debounced delegate. That search sends every filter to
 * DealerService. It empties the list and the selection when more than 250 dealers match, and
 * otherwise keeps only the chosen dealers that still match. Every selection change is reported
 * through SelectedDealersChanged. OnInitialized must run before any handler, because it creates
 * the delegate they call.
 */
using System.Collections;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

public partial class CustomReportDealerDrillDownPicker
{
    [Parameter]
    public EventCallback<IEnumerable<DealerViewModel>> SelectedDealersChanged { get; set; }

    private IEnumerable<DealerViewModel> _selectedDealers = Array.Empty<DealerViewModel>();
    private IEnumerable<DealerViewModel> _availableDealers = Array.Empty<DealerViewModel>();
    /// <summary>
    /// This starts as true, so until a search returns 250 or fewer dealers the picker is in the
    /// over-limit state.
    /// </summary>
    private bool _tooManyResults = true;
    private string _searchString = string.Empty;

    private IEnumerable<Levels> Levels = Array.Empty<Levels>();

    private IEnumerable<ZoneByType> SalesZones = Array.Empty<ZoneByType>();
    private IEnumerable<ZoneByType> DbmZones = Array.Empty<ZoneByType>();
    private IEnumerable<DistrictViewModel> SalesDistricts = Array.Empty<DistrictViewModel>();
    private IEnumerable<DistrictViewModel> DbmDistricts = Array.Empty<DistrictViewModel>();
    private IEnumerable<USStateOrTerritory> States = Array.Empty<USStateOrTerritory>();

    protected override void OnInitialized()
    {
        // Handlers call this wrapper and not FilterDealersAsync directly. It must be assigned here
        // before any handler runs, or their call would hit a null delegate.
        _filterDealersAsync = EventThrottler.Debounce(async () => await FilterDealersAsync(), TimeSpan.FromMilliseconds(50));
    }

    public Task LevelsChanged(IEnumerable<Levels> levels)
    {
        Levels = levels;
        return FilterDealersDebouncedAsync();
    }

    public Task ZonesChanged(IEnumerable<ZoneByType> zones)
    {
        // Where is deferred, so both sets are filtered again from the passed sequence each time
        // they are enumerated.
        SalesZones = zones.Where(x => x.Type == ManagerType.Sales);
        DbmZones = zones.Where(x => x.Type == ManagerType.DBM);

        return FilterDealersDebouncedAsync();
    }

    public Task DistrictsChanged(IEnumerable<DistrictViewModel> districts)
    {
        SalesDistricts = districts.Where(x => x.Type == ManagerType.Sales);
        DbmDistricts = districts.Where(x => x.Type == ManagerType.DBM);

        return FilterDealersDebouncedAsync();
    }

    public Task StatesChanged(IEnumerable<USStateOrTerritory> states)
    {
        States = states;
        return FilterDealersDebouncedAsync();
    }

    private string GetMultiSelectText()
    {
        if (!_selectedDealers.Any())
            return "All";

        // Names are sorted before joining, so "Beta" and "Alpha" show as "Alpha, Beta".
        return string.Join(", ", _selectedDealers.Select(x => x.DealerName).OrderBy(x => x));
    }

    public static string GetDefaultCustomReportDisplayText() => "All Dealers";

    private async Task FilterDealersDebouncedAsync()
    {
        // The flag is also set and cleared inside FilterDealersAsync, so it can turn false before
        // this await completes.
        _searching = true;
        await _filterDealersAsync();
        _searching = false;
    }

    private bool _searching;
    private Func<Task> _filterDealersAsync;

    private async Task FilterDealersAsync()
    {
        _searching = true;

        // An empty filter list is sent as an empty list. All returned Items are counted against
        // the 250 limit below.
        var dealers = (await DealerService.SearchAsync(new()
            { 
                DealerLevels = Levels.Select(x => x.Value).ToList(),
                SalesZoneIds = SalesZones.Select(z => z.Zone.Id).ToList(),
                SalesDistrictIds = SalesDistricts.Select(d => d.Id).ToList(),
                DbmZoneIds = DbmZones.Select(z => z.Zone.Id).ToList(),
                DbmDistrictIds = DbmDistricts.Select(d => d.Id).ToList(),
                States = States.Select(x => x.Abbreviation).ToList(),
                OrderBy = DealerViewModel.DealerSort.Label + " ascending",
                PageStart = null,
                PageSize = null
            })).Items;

        _searching = false;

        // 251 matches takes this branch and 250 does not. The selection is cleared and reported
        // even if it was already empty.
        if (dealers.Count() > 250)
        {
            _tooManyResults = true;
            _availableDealers = Array.Empty<DealerViewModel>();
            _selectedDealers = Array.Empty<DealerViewModel>();
            await SelectedDealersChanged.InvokeAsync(_selectedDealers);
            StateHasChanged();
            return;
        }

        _tooManyResults = false;
        _availableDealers = dealers;
        // This keeps the chosen dealers that appear in the new results, by DealerViewModel
        // equality, with duplicates dropped and sorted by name.
        _selectedDealers = _selectedDealers.Intersect(_availableDealers)
                                           .OrderBy(x => x.DealerName)
                                           .ToList();
        await SelectedDealersChanged.InvokeAsync(_selectedDealers);

        StateHasChanged();
    }

    private void SelectedDealersChangedInternal(IEnumerable<DealerViewModel> selectedDealers)
    {
        _selectedDealers = selectedDealers;
        // The callback is started but not awaited, so the handler returns before the parent
        // finishes.
        _ = SelectedDealersChanged.InvokeAsync(_selectedDealers);
    }

    /// <summary>
    /// This is true when contained appears anywhere in value, ignoring case: ("Main Street",
    /// "street") is true. An empty contained string always gives true.
    /// </summary>
    public static bool ContainsIgnoreCase(string value, string contained) => value.IndexOf(contained, StringComparison.OrdinalIgnoreCase) >= 0;
}
