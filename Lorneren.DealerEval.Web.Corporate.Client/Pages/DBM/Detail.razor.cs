/*
 * Blazor page for one DBM, chosen by the integer route id. It loads that DBM once on
 * initialization and then renders a header with name, description, an export button and status
 * metric cards. Below that it renders a filter panel and a server-paged dealer table. Each filter
 * callback stores its selection in a field and calls RefreshData. That makes the captured MudTable
 * call ServerReload, which builds a dealer search from the DBM's zone and business units plus the
 * current filters. CSV export needs the JS module imported after the DBM loads.
 */
using Ardalis.SmartEnum;

using AutoMapper;

using Fluxor;

using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Utilities;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using MudBlazor;

using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;

using DBMDealersCsvQuery = Lorneren.DealerEval.Application.Features.DBMs.Queries.GetDBMDealersCsv.Query;
using SearchDBMsQuery = Lorneren.DealerEval.Application.Features.DBMs.Queries.SearchDBMs.Query;
using SearchDealersQuery = Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers.Query;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.DBM;

[Authorize]
[Route("/dbms/{DbmIdParam:int}")]
[Layout(typeof(Shared.MainLayout))]
public class Detail : ComponentBase
{
    /// <summary>
    /// SVG inner markup passed to the autocomplete as its AdornmentIcon; MudBlazor icons are given
    /// as path markup strings rather than names.
    /// </summary>
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject] private EvaluationStatusFormatter Formatter { get; set; } = default!;
    [Inject] private TimeProvider TimeProvider { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private IDispatcher Dispatcher { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] public IDBMService DBMService { get; set; } = default!;
    [Inject] public IDealerService DealerService { get; set; } = default!;
    [Inject] private HttpClient HttpClient { get; set; } = default!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = default!;

    /// <summary>
    /// Bound from the int-constrained route segment and read only by LoadDBMAsync, which runs from
    /// OnInitializedAsync.
    /// </summary>
    [Parameter] public int DbmIdParam { get; set; }

    /// <summary>
    /// Set at the end of OnInitializedAsync and dereferenced with ! by ExportToCsvAsync, so export
    /// depends on that import having finished.
    /// </summary>
    private IJSObjectReference? _jsModule;
    private bool _csvDownloading = false;
    /// <summary>
    /// Set by LoadDBMAsync when the search returns no DBM; RenderHeader then shows only an error
    /// list and returns early.
    /// </summary>
    private bool _notFound = false;

    /// <summary>
    /// Starts as a standalone instance and is replaced by the reference captured in
    /// RenderDealerTable on each render. RefreshData reloads whichever instance is held at that
    /// moment.
    /// </summary>
    private MudTable<DealerViewModel> _table = new();

    /// <summary>
    /// Stays null while loading and when the id matches nothing. BuildRenderTree renders the filter
    /// and table body only once it is set.
    /// </summary>
    private DBMViewModel? _dbm { get; set; }
    /// <summary>
    /// The three filter selections start empty and are replaced wholesale by the picker callbacks.
    /// ServerReload projects each one to a list of ids or values on every reload.
    /// </summary>
    private IEnumerable<EvaluationStatuses> _selectedStatuses { get; set; } = new List<EvaluationStatuses>();
    private IEnumerable<Levels> _selectedLevels { get; set; } = new List<Levels>();
    private IEnumerable<DistrictViewModel> _selectedDistricts { get; set; } = new List<DistrictViewModel>();
    /// <summary>
    /// When set, ServerReload returns just this dealer and ignores the three filter selections and
    /// paging.
    /// </summary>
    private DealerViewModel? _selectedDealer { get; set; }

    /// <summary>
    /// Blazor renders once while this method is awaiting, so the first render sees _dbm null. That
    /// is why the export button is disabled and the metric values are null at that point. The JS
    /// import is awaited only after the DBM load.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadDBMAsync();

        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
    }

    /// <summary>
    /// Reuses the general DBM search with only DbmId set. SingleOrDefault turns zero results into
    /// null, which marks the page not found; more than one result makes it throw.
    /// </summary>
    private async Task LoadDBMAsync()
    {
        var query = new SearchDBMsQuery
        {
            DbmId = DbmIdParam
        };
        var dbms = await DBMService.SearchDBMsAsync(query, CancellationToken.None);

        _dbm = dbms.Items.SingleOrDefault();

        if (_dbm == null)
        {
            _notFound = true;
        }
    }

    /// <summary>
    /// Invoked from the header's export button, which is disabled while _dbm is null; that is what
    /// makes the _dbm! dereference hold. The export is scoped like the table: by the DBM's zone id
    /// and all its business unit values, but not by the on-screen filters.
    /// </summary>
    private async Task ExportToCsvAsync()
    {
        _csvDownloading = true;

        // A DBM without a zone cannot be exported; this throws before any request is sent.
        if (_dbm!.Zone == null)
        {
            throw new ArgumentException();
        }

        var query = new DBMDealersCsvQuery
        {
            ZoneId = _dbm.Zone.Id,
            BusinessUnitIds = _dbm.BusinessUnits.Select(x => x.Value).ToList()
        };

        var file = await DBMService.GetDBMDealerCsvExportAsync(query, CancellationToken.None);

        // Empty or null name parts are dropped before joining. For example, first "A" and last "B"
        // give "A_B", while first "A" and last null give just "A".
        var fullName = string.Join("_", new string[] { _dbm.FirstName, _dbm.LastName }.Where(x => !string.IsNullOrEmpty(x)));
        // The timestamp is local time, formatted month-day-year then 24-hour hours and minutes
        // with no separator. A local time of 14:05 ends the name with "-1405.csv".
        var timestamp = TimeProvider.GetUtcNow().ToLocalTime();
        var fileName = $"DBMReport_{fullName}_{timestamp:MM-dd-yyyy-HHmm}.csv";

        await FileUtil.SaveAs(_jsModule!, fileName, file);

        _csvDownloading = false;
    }

    /// <summary>
    /// The table calls this as its ServerData callback on first load, on paging and sorting, and
    /// whenever RefreshData runs. It has three outcomes: an empty page when there is no DBM or
    /// zone, a one-row page for an autocomplete selection, or a filtered server search.
    /// </summary>
    private async Task<TableData<DealerViewModel>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        if (_dbm is null || _dbm.Zone == null)
        {
            return new TableData<DealerViewModel>()
            {
                Items = new List<DealerViewModel>(),
                TotalItems = 0
            };
        }

        // The single-dealer result reports TotalItems 1 so the pager shows one page regardless of
        // the page size.
        if (_selectedDealer is not null)
        {
            return new TableData<DealerViewModel>()
            {
                Items = new List<DealerViewModel> { _selectedDealer },
                TotalItems = 1
            };
        }

        // The search is always pinned to the DBM's zone and business units. District, level and
        // status selections narrow it further. OrderBy joins the header's sort label with the
        // SortDirection enum name, e.g. a label followed by " Ascending". TableState.Page is
        // MudBlazor's zero-based page index and is passed as PageStart unchanged.
        var response = await DealerService.SearchAsync(new SearchDealersQuery
        {
            DbmZoneIds = new List<int>() { _dbm.Zone.Id },
            DbmDistrictIds = _selectedDistricts.Select(x => x.Id).ToList(),
            DealerLevels = _selectedLevels.Select(x => x.Value).ToList(),
            BusinessUnitIds = _dbm.BusinessUnits.Select(x => x.Value).ToList(),
            DbmEvaluationStatusIds = _selectedStatuses.Select(x => x.Value).ToList(),
            OrderBy = $"{state.SortLabel} {state.SortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize
        });

        return new TableData<DealerViewModel>()
        {
            TotalItems = response.TotalRecords,
            Items = response.Items
        };
    }

    /// <summary>
    /// Feeds the dealer autocomplete. Matches are limited to the DBM's zone only, not its business
    /// units or the filter selections, and come back sorted ascending by the dealer label. An empty
    /// string returns an empty list without calling the service; the autocomplete's MinCharacters
    /// of 2 normally blocks shorter input anyway.
    /// </summary>
    private async Task<IEnumerable<DealerViewModel>> OnDealerSearchAsync(string searchString, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(searchString))
        {
            return new List<DealerViewModel>();
        }

        var response = await DealerService.SearchAsync(new SearchDealersQuery()
        {
            SearchCriteria = searchString,
            DbmZoneIds = new List<int>(1) { _dbm!.Zone.Id },
            OrderBy = $"{DealerViewModel.DealerSort.Label} ascending"
        });

        return response.Items;
    }

    /// <summary>
    /// Stores the picked dealer and reloads, so the table collapses to that one row. If the
    /// autocomplete reports null, ServerReload returns to the filtered search.
    /// </summary>
    private Task OnDealerSelect(DealerViewModel dealer)
    {
        _selectedDealer = dealer;
        return RefreshData();
    }

    /// <summary>
    /// Each picker callback replaces its selection and reloads the table. Selections are read only
    /// inside ServerReload, so a change takes effect on the reload this triggers.
    /// </summary>
    private Task SelectedStatusesChanged(IEnumerable<EvaluationStatuses> selectedStatuses)
    {
        _selectedStatuses = selectedStatuses;
        return RefreshData();
    }

    private Task SelectedLevelsChanged(IEnumerable<Levels> selectedLevels)
    {
        _selectedLevels = selectedLevels;
        return RefreshData();
    }

    private Task SelectedDistrictsChanged(IEnumerable<DistrictViewModel> selectedDistricts)
    {
        _selectedDistricts = selectedDistricts;
        return RefreshData();
    }

    /// <summary>
    /// Builds the subtitle from the business unit names and the zone name. For example, units "A"
    /// and "B" with zone "3" give "A, B - Zone 3", and with no zone just "A, B". Null parts are
    /// dropped, but an empty unit list yields an empty string that is kept, so the result then
    /// starts with " - ". A null _dbm gives an empty string.
    /// </summary>
    private string GetDBMDescription()
    {
        var businessUnits = _dbm?.BusinessUnits is null ? null : string.Join(", ", _dbm.BusinessUnits.Select(x => x.Name));
        return string.Join(" - ", new string?[] { businessUnits, _dbm?.Zone?.Name is null ? null : "Zone " + _dbm.Zone.Name }.Where(x => x is not null));
    }

    /// <summary>
    /// ReloadServerData makes the held table call ServerReload again with its current TableState.
    /// Filters therefore apply with the table's existing sort and page size.
    /// </summary>
    private async Task RefreshData()
    {
        if (_table is not null)
        {
            await _table.ReloadServerData();
        }
    }

    /// <summary>
    /// The tree is written by hand instead of Razor markup. Sequence numbers are fixed literals so
    /// Blazor's diff can match frames across renders; when editing, keep each number tied to its
    /// position and never compute one. The header always renders, while the filters and table
    /// render only once the DBM has loaded.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "Square", true);
        builder.AddAttribute(3, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderHeader);
        builder.CloseComponent();

        if (_dbm is not null)
        {
            builder.OpenComponent<MudPaper>(5);
            builder.AddAttribute(6, "Elevation", 0);
            builder.AddAttribute(7, "Square", true);
            builder.AddAttribute(8, "Outlined", false);
            builder.AddAttribute(9, "Class", "mt-1 paper-body");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(body =>
            {
                RenderDealerFilters(body);
                RenderDealerTable(body);
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The not-found branch emits only the error list. Otherwise it emits two grids: the name,
    /// description and export button, then the four metric cards. Every _dbm access here is
    /// null-conditional because this runs before loading completes.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        if (_notFound)
        {
            builder.OpenComponent<ErrorList>(0);
            builder.AddAttribute(1, "Errors", new[] { "A DBM with the specified ID was not found" });
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudGrid>(2);
        builder.AddAttribute(3, "Spacing", 0);
        builder.AddAttribute(4, "Class", "justify-space-between");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(6);
            grid.AddAttribute(7, "xs", 12);
            grid.AddAttribute(8, "sm", 6);
            grid.AddAttribute(9, "Class", "justify-content-center pt-4 pl-4");
            grid.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(11);
                item.AddAttribute(12, "Typo", Typo.h5);
                item.AddAttribute(13, "Color", Color.Secondary);
                item.AddAttribute(14, "Style", "font-weight:bold");
                item.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, _dbm?.FullName)));
                item.CloseComponent();

                item.OpenComponent<MudItem>(17);
                item.AddAttribute(18, "xs", 12);
                item.AddAttribute(19, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<MudText>(20);
                    inner.AddAttribute(21, "Typo", Typo.body2);
                    inner.AddAttribute(22, "Style", "font-weight:bold");
                    inner.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, GetDBMDescription())));
                    inner.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(25);
            grid.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ProgressButton>(27);
                // Disabled until the DBM loads, which guards ExportToCsvAsync's _dbm! dereference.
                item.AddAttribute(28, "Disabled", _dbm is null);
                item.AddAttribute(29, "Color", Color.Secondary);
                item.AddAttribute(30, "Variant", Variant.Filled);
                item.AddAttribute(31, "Size", Size.Medium);
                item.AddAttribute(32, "DisableElevation", true);
                // ProgressButton receives the export as a MouseEventArgs callback; the in-progress
                // text shows while that task runs.
                item.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToCsvAsync));
                item.AddAttribute(34, "InProgressText", "Exporting...");
                item.AddAttribute(35, "Text", "Export Data");
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(36);
        builder.AddAttribute(37, "Spacing", 2);
        builder.AddAttribute(38, "Justify", Justify.FlexStart);
        builder.AddAttribute(39, "Class", "mt-4");
        builder.AddAttribute(40, "ChildContent", (RenderFragment)(grid =>
        {
            // The spacer placed first in the grid pushes the md-width-9 metric column toward the
            // right.
            grid.OpenComponent<MudSpacer>(41);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(42);
            grid.AddAttribute(43, "xs", 12);
            grid.AddAttribute(44, "md", 9);
            grid.AddAttribute(45, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(46);
                item.AddAttribute(47, "Row", true);
                item.AddAttribute(48, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MetricCard>(49);
                    stack.AddAttribute(50, "Color", (Color?)Color.Secondary);
                    stack.AddAttribute(51, "Metric", _dbm?.TotalDealers);
                    stack.AddAttribute(52, "ChildContent", (RenderFragment)(card => card.AddContent(53, "Total Dealers")));
                    stack.CloseComponent();

                    stack.OpenComponent<MetricCard>(54);
                    // Each status card takes its colour from the same EvaluationStatuses entry
                    // whose value its chip shows, so the card colour and chip stay matched per
                    // status.
                    stack.AddAttribute(55, "ColorHex", EvaluationStatuses.Compliant.GetStatusColorHexCode());
                    stack.AddAttribute(56, "Metric", _dbm?.Compliant);
                    stack.AddAttribute(57, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<EvaluationStatusChip>(58);
                        card.AddAttribute(59, "EvaluationStatusId", EvaluationStatuses.Compliant.Value);
                        card.AddAttribute(60, "ChildContent", (RenderFragment)(chip => chip.AddContent(61, "Compliant")));
                        card.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MetricCard>(62);
                    stack.AddAttribute(63, "ColorHex", EvaluationStatuses.NotCompliant.GetStatusColorHexCode());
                    stack.AddAttribute(64, "Metric", _dbm?.NotCompliant);
                    stack.AddAttribute(65, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<EvaluationStatusChip>(66);
                        card.AddAttribute(67, "EvaluationStatusId", EvaluationStatuses.NotCompliant.Value);
                        card.AddAttribute(68, "ChildContent", (RenderFragment)(chip => chip.AddContent(69, "Not Compliant")));
                        card.CloseComponent();
                    }));
                    stack.CloseComponent();

                    stack.OpenComponent<MetricCard>(70);
                    stack.AddAttribute(71, "ColorHex", EvaluationStatuses.Override.GetStatusColorHexCode());
                    stack.AddAttribute(72, "Metric", _dbm?.Override);
                    stack.AddAttribute(73, "ChildContent", (RenderFragment)(card =>
                    {
                        card.OpenComponent<EvaluationStatusChip>(74);
                        card.AddAttribute(75, "EvaluationStatusId", EvaluationStatuses.Override.Value);
                        card.AddAttribute(76, "ChildContent", (RenderFragment)(chip => chip.AddContent(77, "Override")));
                        card.CloseComponent();
                    }));
                    stack.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Called only from inside BuildRenderTree's _dbm check, which is why _dbm! is used below. The
    /// layout has a half-width autocomplete with an empty half-width item beside it, then three
    /// pickers on the next row.
    /// </summary>
    private void RenderDealerFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "Class", "p-4");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudGrid>(4);
            paper.AddAttribute(5, "Spacing", 2);
            paper.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(7);
                grid.AddAttribute(8, "xs", 12);
                grid.AddAttribute(9, "md", 6);
                grid.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudAutocomplete<DealerViewModel>>(11);
                    // The input text shows the dealer name even though the search matches name or
                    // number.
                    item.AddAttribute(12, "ToStringFunc", new Func<DealerViewModel, string>(d => d.DealerName));
                    item.AddAttribute(13, "Class", "lorneren-input");
                    item.AddAttribute(14, "Label", "Search by Dealer Name or Number");
                    item.AddAttribute(15, "HelperText", "Enter at least two characters");
                    item.AddAttribute(16, "HelperTextOnFocus", true);
                    item.AddAttribute(17, "Adornment", Adornment.End);
                    item.AddAttribute(18, "Immediate", true);
                    item.AddAttribute(19, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<DealerViewModel>>>(OnDealerSearchAsync));
                    item.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<DealerViewModel>(this, OnDealerSelect));
                    item.AddAttribute(21, "ShowProgressIndicator", true);
                    item.AddAttribute(22, "ProgressIndicatorColor", Color.Secondary);
                    // With a 300 ms debounce, a search runs only after typing pauses with at least
                    // two characters entered.
                    item.AddAttribute(23, "MinCharacters", 2);
                    item.AddAttribute(24, "Clearable", true);
                    // Clearing the text resets the value, which reaches OnDealerSelect through
                    // ValueChanged.
                    item.AddAttribute(25, "ResetValueOnEmptyText", true);
                    item.AddAttribute(26, "DebounceInterval", 300);
                    item.AddAttribute(27, "Variant", Variant.Filled);
                    item.AddAttribute(28, "Margin", Margin.Dense);
                    item.AddAttribute(29, "AdornmentIcon", SearchIcon);
                    item.AddAttribute(30, "IconSize", Size.Medium);
                    item.AddAttribute(31, "NoItemsTemplate", (RenderFragment)(template =>
                    {
                        template.OpenComponent<MudText>(32);
                        template.AddAttribute(33, "Align", Align.Center);
                        template.AddAttribute(34, "Class", "px-4 py-1");
                        template.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, "No items found")));
                        template.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                // The empty half-width item fills the rest of the row on md and wider screens, so
                // the three pickers start on a new line.
                grid.OpenComponent<MudItem>(37);
                grid.AddAttribute(38, "xs", 12);
                grid.AddAttribute(39, "md", 6);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(40);
                grid.AddAttribute(41, "xs", 6);
                grid.AddAttribute(42, "sm", 3);
                grid.AddAttribute(43, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<EvaluationStatusPicker>(44);
                    item.AddAttribute(45, "SelectedStatusesChanged", EventCallback.Factory.Create<IEnumerable<EvaluationStatuses>>(this, SelectedStatusesChanged));
                    item.AddAttribute(46, "IncludeInProcess", false);
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(47);
                grid.AddAttribute(48, "xs", 6);
                grid.AddAttribute(49, "sm", 3);
                grid.AddAttribute(50, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<LevelPicker>(51);
                    item.AddAttribute(52, "SelectedLevelsChanged", EventCallback.Factory.Create<IEnumerable<Levels>>(this, SelectedLevelsChanged));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(53);
                grid.AddAttribute(54, "xs", 6);
                grid.AddAttribute(55, "sm", 3);
                grid.AddAttribute(56, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<DistrictPicker>(57);
                    item.AddAttribute(58, "SelectedDistrictsChanged", EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, SelectedDistrictsChanged));
                    // The district picker gets just this DBM's zone, or an empty sequence when it
                    // has none. That keeps its choices to the zone that ServerReload always
                    // filters by.
                    item.AddAttribute(59, "Zones", (IEnumerable<ZoneViewModel>)(_dbm!.Zone == null ? Array.Empty<ZoneViewModel>() : new[] { _dbm.Zone }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// ServerData wires the table to ServerReload. RowsPerPage 25 is one of the pager's size
    /// options, so the pager shows the initial size as selected.
    /// </summary>
    private void RenderDealerTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(100);
        builder.AddAttribute(101, "Elevation", 0);
        builder.AddAttribute(102, "Square", true);
        builder.AddAttribute(103, "Outlined", false);
        builder.AddAttribute(104, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(105, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudTable<DealerViewModel>>(106);
            paper.AddAttribute(107, "Outlined", false);
            paper.AddAttribute(108, "ServerData", new Func<TableState, CancellationToken, Task<TableData<DealerViewModel>>>(ServerReload));
            paper.AddAttribute(109, "SortLabel", "Sort By");
            paper.AddAttribute(110, "Dense", true);
            paper.AddAttribute(111, "Elevation", 0);
            paper.AddAttribute(112, "RowsPerPage", 25);
            paper.AddAttribute(113, "Hover", true);
            paper.AddAttribute(114, "Striped", true);
            paper.AddAttribute(115, "LoadingProgressColor", Color.Primary);
            paper.AddAttribute(116, "Square", true);
            paper.AddAttribute(117, "Bordered", false);
            paper.AddAttribute(118, "FixedHeader", true);
            paper.AddAttribute(119, "HorizontalScrollbar", true);
            paper.AddAttribute(120, "AllowUnsorted", true);
            paper.AddAttribute(121, "HeaderContent", (RenderFragment)RenderDealerTableHeader);
            paper.AddAttribute(122, "RowTemplate", (RenderFragment<DealerViewModel>)RenderDealerRow);
            paper.AddAttribute(123, "NoRecordsContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(124);
                content.AddAttribute(125, "ChildContent", (RenderFragment)(text => text.AddContent(126, "No matching records found")));
                content.CloseComponent();
            }));
            paper.AddAttribute(127, "LoadingContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(128);
                content.AddAttribute(129, "ChildContent", (RenderFragment)(text => text.AddContent(130, "Loading...")));
                content.CloseComponent();
            }));
            paper.AddAttribute(131, "PagerContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudTablePager>(132);
                content.AddAttribute(133, "PageSizeOptions", new int[] { 10, 25, 50, 100 });
                content.CloseComponent();
            }));
            // Re-captured on every render, so _table always points at the live table that
            // RefreshData reloads.
            paper.AddComponentReferenceCapture(134, table => _table = (MudTable<DealerViewModel>)table);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each header's SortLabel comes from DealerViewModel's sort definitions. When a user sorts,
    /// that label becomes TableState.SortLabel and the first half of ServerReload's OrderBy. Only
    /// the Dealer column is given an InitialDirection.
    /// </summary>
    private void RenderDealerTableHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(0);
        builder.AddAttribute(1, "SortLabel", DealerViewModel.DealerSort.Label);
        builder.AddAttribute(2, "TextAlign", "left");
        builder.AddAttribute(3, "InitialDirection", SortDirection.Ascending);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(header => header.AddContent(5, "Dealer")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(6);
        builder.AddAttribute(7, "SortLabel", DealerViewModel.LevelSort.Label);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header => header.AddContent(9, "Level")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(10);
        builder.AddAttribute(11, "SortLabel", DealerViewModel.DbmDistrictSort.Label);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(header => header.AddContent(13, "District")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(14);
        builder.AddAttribute(15, "SortLabel", DealerViewModel.StateSort.Label);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(header => header.AddContent(17, "State")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(18);
        builder.AddAttribute(19, "SortLabel", DealerViewModel.DbmEvalDateSort.Label);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(header => header.AddContent(21, "Last Eval Date")));
        builder.CloseComponent();

        builder.OpenComponent<SortableMudHeader<DealerViewModel>>(22);
        builder.AddAttribute(23, "SortLabel", DealerViewModel.DbmEvalStatusSort.Label);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(header => header.AddContent(25, "Last Eval Status")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment for one row that closes over that row's dealer. The table invokes it once
    /// per item from ServerReload.
    /// </summary>
    private RenderFragment RenderDealerRow(DealerViewModel context) => row =>
    {
        row.OpenComponent<MudTd>(0);
        row.AddAttribute(1, "Style", "text-align:left;");
        row.AddAttribute(2, "DataLabel", "Dealer");
        row.AddAttribute(3, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudLink>(4);
            cell.AddAttribute(5, "Color", Color.Secondary);
            cell.AddAttribute(6, "Class", "mud-table-data");
            cell.AddAttribute(7, "Href", PageRoutes.Dealers.Detail(context.DealerId));
            cell.AddAttribute(8, "ChildContent", (RenderFragment)(link => link.AddContent(9, context.DealerName)));
            cell.CloseComponent();
        }));
        row.CloseComponent();

        row.OpenComponent<MudTd>(10);
        row.AddAttribute(11, "Style", "text-align:center");
        row.AddAttribute(12, "DataLabel", "Level");
        row.AddAttribute(13, "ChildContent", (RenderFragment)(cell => cell.AddContent(14, context.Level)));
        row.CloseComponent();

        row.OpenComponent<MudTd>(15);
        row.AddAttribute(16, "Style", "text-align:center");
        row.AddAttribute(17, "DataLabel", "District");
        // Zone and district names are concatenated with no separator; e.g. zone "3" and district
        // "B" display as "3B".
        row.AddAttribute(18, "ChildContent", (RenderFragment)(cell => cell.AddContent(19, context.DbmZoneName + context.DbmDistrictName)));
        row.CloseComponent();

        row.OpenComponent<MudTd>(20);
        row.AddAttribute(21, "Style", "text-align:center");
        row.AddAttribute(22, "DataLabel", "State");
        row.AddAttribute(23, "ChildContent", (RenderFragment)(cell => cell.AddContent(24, context.State)));
        row.CloseComponent();

        row.OpenComponent<MudTd>(25);
        row.AddAttribute(26, "Style", "text-align:center");
        row.AddAttribute(27, "DataLabel", "Last Eval Date");
        row.AddAttribute(28, "ChildContent", (RenderFragment)(cell =>
        {
            // The cell stays empty when there is no latest evaluation id. When there is one, a
            // null completed date still renders a link with empty text. The date is formatted from
            // the stored value without converting it to local time.
            if (context.LatestDbmEvaluationId.HasValue)
            {
                cell.OpenComponent<MudLink>(29);
                cell.AddAttribute(30, "Color", Color.Secondary);
                cell.AddAttribute(31, "Href", PageRoutes.Evaluations.Overview(context.LatestDbmEvaluationId.Value));
                cell.AddAttribute(32, "ChildContent", (RenderFragment)(link => link.AddContent(33, context.LatestDbmCompletedDateUtc?.ToString("MM/dd/yyyy"))));
                cell.CloseComponent();
            }
        }));
        row.CloseComponent();

        row.OpenComponent<MudTd>(34);
        row.AddAttribute(35, "Style", "text-align:center");
        row.AddAttribute(36, "DataLabel", "Last Eval Status");
        row.AddAttribute(37, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<EvaluationStatusChipNew>(38);
            // A dealer with no latest status id shows the NoRecords chip. The formatter still
            // receives the raw nullable id and both dates to build the display text.
            cell.AddAttribute(39, "EvaluationStatusId", context.LatestDbmEvaluationStatusId ?? EvaluationStatuses.NoRecords.Value);
            cell.AddAttribute(40, "StatusDisplay", Formatter.GetEvaluationStatusDisplay(context.LatestDbmEvaluationStatusId, context.LatestDbmCompletedDateUtc, context.LatestDbmEvaluationStatusDateUtc));
            cell.CloseComponent();
        }));
        row.CloseComponent();
    };
}
