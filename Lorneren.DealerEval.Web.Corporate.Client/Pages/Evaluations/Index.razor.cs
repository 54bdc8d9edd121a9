/*
 * Renders the evaluations list page: a header with a business-unit selector, a CSV export button,
 * a search box and filter pickers, above a server-paged EvaluationsTable. Each filter callback
 * stores its selection in a private field and then calls RefreshData, which asks the captured
 * table to reload. The table then calls ServerReload, which builds one search query from every
 * stored field plus the table's own sort and paging state. OnInitializedAsync seeds the starting
 * state: a current-year date range, the business unit from the Fluxor store and a JavaScript
 * module that the CSV export later uses to save the file.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Color = MudBlazor.Color;
using GetEvaluationsCsvQuery = Lorneren.DealerEval.Application.Features.Evaluations.Queries.GetEvaluationsCsv.Query;
using SearchEvaluationsQuery = Lorneren.DealerEval.Application.Features.Evaluations.Queries.SearchEvaluations.Query;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations
{
    [Authorize]
    [Route("/evaluations")]
    [Layout(typeof(MainLayout))]
    public class Index : ComponentBase
    {
        /// <summary>
        /// SVG markup passed as the search field's AdornmentIcon in BuildRenderTree.
        /// </summary>
        private const string SearchIcon =
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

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

        /// <summary>
        /// Read once in OnInitializedAsync to seed _businessUnitId from the store's selected
        /// business unit.
        /// </summary>
        [Inject]
        private IState<AppState> State { get; set; } = null!;

        /// <summary>
        /// Same store type as State; only its RemoteDataIsInitialized flag is read here.
        /// </summary>
        [Inject]
        public IState<AppState> AppState { get; set; } = null!;

        [Inject]
        public IDateUtilities DateUtilities { get; set; } = null!;

        [Inject]
        private HttpClient HttpClient { get; set; } = null!;

        [Inject]
        private AuthenticationStateProvider AuthState { get; set; } = null!;

        [Inject]
        private IEvaluationService EvaluationService { get; set; } = null!;

        /// <summary>
        /// Starts as a plain instance so RefreshData has something to call before first render; the
        /// reference capture in BuildRenderTree replaces it with the rendered table.
        /// </summary>
        private EvaluationsTable _table = new();
        /// <summary>
        /// Filter selections start empty, and ServerReload sends each one as a list, so an empty
        /// set goes to the query as an empty list.
        /// </summary>
        private IEnumerable<ZoneByType> _selectedZoneFilters = new HashSet<ZoneByType>();
        private IEnumerable<Levels> _selectedLevels = new HashSet<Levels>();
        private IEnumerable<int> _selectedEvaluationTypeIds = new HashSet<int>();
        private IEnumerable<int> _selectedSalesStatusIds = new HashSet<int>();
        private IEnumerable<int> _selectedDbmStatusIds = new HashSet<int>();
        /// <summary>
        /// Set in OnInitializedAsync and afterwards replaced only by a date choice with at least
        /// one bound, so ServerReload always sends some range.
        /// </summary>
        private DateRange _selectedDateRangeFilter = null!;
        /// <summary>
        /// Imported once in OnInitializedAsync and handed to FileUtil.SaveAs by the CSV export.
        /// </summary>
        private IJSObjectReference _jsModule = null!;
        /// <summary>
        /// Stays null until the first debounced search callback, so the first load sends no search
        /// text.
        /// </summary>
        private string? _searchString;
        /// <summary>
        /// Seeded from the store and then overwritten by OnBusinessUnitChanged; ServerReload reads
        /// it on every reload.
        /// </summary>
        private int _businessUnitId;

        protected override async Task OnInitializedAsync()
        {
            // The first load covers the whole current year, using the bounds that DateUtilities
            // supplies.
            _selectedDateRangeFilter = new DateRange
            {
                Start = DateUtilities.GetFirstSecondOfCurrentYear(),
                End = DateUtilities.GetLastSecondOfCurrentYear()
            };

            _businessUnitId = State.Value.BusinessUnit.Value;

            // The export button depends on this import having finished, because ExportToCsvAsync
            // passes _jsModule straight to FileUtil.SaveAs.
            _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");

            // Remote data is requested only when the store reports it as not yet loaded; Dispatch
            // returns without waiting for it, so the page goes on rendering at once.
            if (AppState.Value.RemoteDataIsInitialized == false)
            {
                Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Called by EvaluationsTable for every page, sort or reload request; it combines the
        /// table's TableState with the page's stored filter fields into one SearchEvaluationsQuery
        /// and wraps the service result for the table.
        /// </summary>
        private async Task<TableData<EvaluationViewModel>> ServerReload(TableState state)
        {
            // With no sort chosen, the query falls back to the evaluation-date label and
            // Descending, so newest evaluations come first; a table sorted by a label such as Name
            // ascending yields OrderBy "Name Ascending".
            var sortLabel = state.SortLabel ?? EvaluationViewModel.EvalDateSort.Label;
            var sortDirection = state.SortDirection == SortDirection.None
                ? SortDirection.Descending
                : state.SortDirection;

            // The zone selections are split by manager type: a ZoneByType of type Sales with zone
            // id 5 and one of type DBM with id 7 produce SalesZoneIds [5] and DbmZoneIds [7].
            var result =
                await EvaluationService.SearchAsync(
                    new SearchEvaluationsQuery
                    {
                        OrderBy = $"{sortLabel} {sortDirection}",
                        PageStart = state.Page,
                        PageSize = state.PageSize,
                        Filters = new EvaluationsSearchFilters
                        {
                            BusinessUnitId = _businessUnitId,
                            MinimumEvaluationDateTimeUtc = _selectedDateRangeFilter?.Start,
                            MaximumEvaluationDateTimeUtc = _selectedDateRangeFilter?.End,
                            SalesStatusIds = _selectedSalesStatusIds.ToList(),
                            DbmStatusIds = _selectedDbmStatusIds.ToList(),
                            EvaluationTypeIds = _selectedEvaluationTypeIds.ToList(),
                            DealerLevels = _selectedLevels.Select(x => x.Value).ToList(),
                            SalesZoneIds = _selectedZoneFilters
                                .Where(x => x.Type == ManagerType.Sales)
                                .Select(z => z.Zone.Id)
                                .ToList(),
                            DbmZoneIds = _selectedZoneFilters
                                .Where(x => x.Type == ManagerType.DBM)
                                .Select(z => z.Zone.Id)
                                .ToList(),
                            SearchString = _searchString
                        }
                    },
                    CancellationToken.None);

            // TotalItems is the full match count, so the table's pager can show pages beyond the
            // ones returned here.
            return new TableData<EvaluationViewModel> { TotalItems = result.TotalRecords, Items = result.Items };
        }

        /// <summary>
        /// Asks for confirmation in a modal dialog; the service is called only after the user
        /// confirms.
        /// </summary>
        private async Task DeleteEvaluationAsync(EvaluationViewModel evaluationToDelete)
        {
            var parameters = new DialogParameters
            {
                { "ContentText", "Are you sure you want to permanently delete this evaluation?" },
                { "ButtonText", "Delete" },
                { "Color", Color.Error }
            };

            var dialog = await DialogService.ShowAsync<ConfirmationDialog>(
                "Delete evaluation?",
                parameters,
                Globals.DefaultDialogOptions);

            // Awaiting Result suspends this handler until the dialog closes, whether it is
            // confirmed or dismissed.
            var result = await dialog.Result;

            // A dismissed dialog leaves the evaluation and the table untouched.
            if (result!.Canceled == false)
            {
                await EvaluationService.DeleteEvaluationAsync(evaluationToDelete.Id, CancellationToken.None);

                // The reload asks the table for its current state again, so sort, page and filters
                // stay as they were after the row is gone.
                await RefreshData();
            }
        }

        /// <summary>
        /// The query is created with no properties set here, so the export is not narrowed by the
        /// page's search, date, status, level, zone or business-unit filters.
        /// </summary>
        private async Task ExportToCsvAsync()
        {
            var query = new GetEvaluationsCsvQuery();
            var item = await EvaluationService.GetCsvExportAsync(query, CancellationToken.None);
            var dt = TimeProvider.GetUtcNow();
            // The name carries the current UTC date as two-digit month, two-digit day and
            // four-digit year, separated by hyphens.
            var fileName = $"EvaluationsExport_{dt:MM-dd-yyyy}.csv";
            await FileUtil.SaveAs(_jsModule, fileName, item);
        }

        private async Task DateFilterChangedAsync(DateRange selectedDateRange)
        {
            // When both bounds are cleared, the previous range is kept and no reload happens.
            if (selectedDateRange.Start is null && selectedDateRange.End is null)
            {
                return;
            }

            // A range with only one bound is accepted and passed on, so ServerReload then sends
            // that bound with a null for the other.
            _selectedDateRangeFilter = selectedDateRange;
            await RefreshData();
        }

        private async Task LevelFilterChangedAsync(IEnumerable<Levels> selectedLevels)
        {
            _selectedLevels = selectedLevels;
            await RefreshData();
        }

        private async Task ZoneFilterChangedAsync(IEnumerable<ZoneByType> selectedZones)
        {
            _selectedZoneFilters = selectedZones;
            await RefreshData();
        }

        private async Task OnSearch(string text)
        {
            _searchString = text;
            await RefreshData();
        }

        /// <summary>
        /// The picker's Dsm status ids map to the query's SalesStatusIds, and its Dbm status ids
        /// map to DbmStatusIds.
        /// </summary>
        private async Task SelectedStatusesByTypeChangedAsync(EvaluationStatusByType arg)
        {
            _selectedSalesStatusIds = arg.DsmEvaluationStatusIds;
            _selectedDbmStatusIds = arg.DbmEvaluationStatusIds;
            await RefreshData();
        }

        private async Task OnBusinessUnitChanged(BusinessUnits arg)
        {
            // The new business unit applies to the next reload of the table.
            _businessUnitId = arg;
            await RefreshData();
        }

        /// <summary>
        /// Every filter change goes through here, so any change sends a new query built from all
        /// filters at once.
        /// </summary>
        private async Task RefreshData()
        {
            if (_table is not null)
            {
                await _table.ReloadServerData();
            }
        }

        /// <summary>
        /// Sequence numbers are literal constants that the renderer uses to match frames between
        /// renders; gaps are allowed, but each number must stay tied to the same frame.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "Evaluations | ");
                title.AddContent(3, "Lorneren Dealer Evaluation");
            }));
            builder.CloseComponent();

            // Header panel holding the title row and the filter grid.
            builder.OpenComponent<MudPaper>(5);
            builder.AddComponentParameter(6, "Elevation", 0);
            builder.AddComponentParameter(7, "Square", true);
            builder.AddComponentParameter(8, "Class", "p-4 paper-border-bottom");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(10, "div");
                header.AddAttribute(11, "class", "d-flex align-items-center justify-content-between");

                header.OpenComponent<BusinessUnitPageTitle>(12);
                header.AddComponentParameter(13, "Title", "Evaluations");
                // The title component reports business-unit changes back through
                // OnBusinessUnitChanged.
                header.AddComponentParameter(14, "SelectedBusinessUnitChanged",
                    EventCallback.Factory.Create<BusinessUnits>(this, OnBusinessUnitChanged));
                header.CloseComponent();

                header.OpenElement(16, "div");
                header.OpenComponent<ProgressButton>(17);
                // ProgressButton shows InProgressText while the export callback runs.
                header.AddComponentParameter(18, "OnClick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, ExportToCsvAsync));
                header.AddComponentParameter(19, "Text", "Export All Data");
                header.AddComponentParameter(20, "InProgressText", "Exporting...");
                header.AddComponentParameter(21, "Variant", Variant.Filled);
                header.AddComponentParameter(22, "Color", Color.Secondary);
                header.AddComponentParameter(23, "Size", Size.Medium);
                header.AddComponentParameter(24, "DisableElevation", true);
                header.CloseComponent();
                header.CloseElement();

                header.CloseElement();

                // The grid puts the search box and an empty half-width cell on the first row, and
                // the four filter pickers below them.
                header.OpenComponent<MudGrid>(26);
                header.AddComponentParameter(27, "Spacing", 2);
                header.AddComponentParameter(28, "Class", "mt-4");
                header.AddAttribute(29, "ChildContent", (RenderFragment)(grid =>
                {
                    // Full width on extra-small screens and half width from md up.
                    grid.OpenComponent<MudItem>(30);
                    grid.AddComponentParameter(31, "xs", 12);
                    grid.AddComponentParameter(32, "md", 6);
                    grid.AddAttribute(33, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudTextField<string>>(34);
                        item.AddComponentParameter(35, "Class", "lorneren-input");
                        item.AddComponentParameter(36, "Label", "Search");
                        item.AddComponentParameter(37, "Adornment", Adornment.End);
                        // Immediate together with the 300 ms debounce means OnSearch runs only
                        // after typing pauses for that long, not on every keystroke.
                        item.AddComponentParameter(38, "Immediate", true);
                        item.AddComponentParameter(39, "OnDebounceIntervalElapsed",
                            EventCallback.Factory.Create<string>(this, OnSearch));
                        item.AddComponentParameter(40, "DebounceInterval", 300d);
                        item.AddComponentParameter(41, "Variant", Variant.Filled);
                        item.AddComponentParameter(42, "Margin", Margin.Dense);
                        item.AddComponentParameter(43, "AdornmentIcon", SearchIcon);
                        item.AddComponentParameter(44, "IconSize", Size.Medium);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // Has no content and only takes up the other half of the row beside the search
                    // box from md up.
                    grid.OpenComponent<MudItem>(46);
                    grid.AddComponentParameter(47, "xs", 12);
                    grid.AddComponentParameter(48, "md", 6);
                    grid.CloseComponent();

                    // Each filter cell takes half a row on extra-small screens and a quarter from
                    // sm up, so the four pickers share one row.
                    grid.OpenComponent<MudItem>(50);
                    grid.AddComponentParameter(51, "xs", 6);
                    grid.AddComponentParameter(52, "sm", 3);
                    grid.AddAttribute(53, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<DateRangeDropdownFilter>(54);
                        item.AddComponentParameter(55, "SelectedValueChanged",
                            EventCallback.Factory.Create<DateRange>(this, DateFilterChangedAsync));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(57);
                    grid.AddComponentParameter(58, "xs", 6);
                    grid.AddComponentParameter(59, "sm", 3);
                    grid.AddAttribute(60, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<EvaluationStatusAndTypePicker>(61);
                        // Both picker options are passed as false; the picker's selections reach
                        // the page only through SelectedStatusesByTypeChanged.
                        item.AddComponentParameter(62, "NoStatusSelectedIsAllForType", false);
                        item.AddComponentParameter(63, "SelectedStatusesByTypeChanged",
                            EventCallback.Factory.Create<EvaluationStatusByType>(this, SelectedStatusesByTypeChangedAsync));
                        item.AddComponentParameter(64, "IncludeInProcess", false);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(66);
                    grid.AddComponentParameter(67, "xs", 6);
                    grid.AddComponentParameter(68, "sm", 3);
                    grid.AddAttribute(69, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<LevelPicker>(70);
                        item.AddComponentParameter(71, "SelectedLevelsChanged",
                            EventCallback.Factory.Create<IEnumerable<Levels>>(this, LevelFilterChangedAsync));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(73);
                    grid.AddComponentParameter(74, "xs", 6);
                    grid.AddComponentParameter(75, "sm", 3);
                    grid.AddAttribute(76, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<ZoneByTypePicker>(77);
                        item.AddComponentParameter(78, "SelectedZonesChanged",
                            EventCallback.Factory.Create<IEnumerable<ZoneByType>>(this, ZoneFilterChangedAsync));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                header.CloseComponent();
            }));
            builder.CloseComponent();

            // Body panel holding the results table.
            builder.OpenComponent<MudPaper>(80);
            builder.AddComponentParameter(81, "Elevation", 0);
            builder.AddComponentParameter(82, "Square", true);
            builder.AddComponentParameter(83, "Class", "mt-1 p-4 paper-body");
            builder.AddAttribute(84, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<EvaluationsTable>(85);
                body.AddComponentParameter(86, "OnDeleteClick",
                    EventCallback.Factory.Create<EvaluationViewModel>(this, DeleteEvaluationAsync));
                // The table pulls its data through this delegate rather than receiving items from
                // the page.
                body.AddComponentParameter(87, "ServerReload",
                    new Func<TableState, Task<TableData<EvaluationViewModel>>>(ServerReload));
                // After render this sets _table to the live EvaluationsTable, which is what
                // RefreshData reloads.
                body.AddComponentReferenceCapture(88, reference => _table = (EvaluationsTable)reference);
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
