/*
 * Shows DBM records in a server-paged, sortable MudBlazor table that can be filtered by business
 * unit, zones and an optional dealer. Each filter control's callback stores its selection in a
 * field and then asks the captured table reference to reload. The table then calls
 * ServerReloadAsync, which builds the search query from its own sort and page state plus those
 * fields. A dealer is picked through an autocomplete that searches the dealer service by name or
 * number. The export button fetches a CSV from the DBM service and saves it through a JS module
 * imported when the page initializes. All markup is built in code with fixed sequence numbers.
 */
using System.Collections.Immutable;
using Fluxor;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using MudBlazor;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using static Lorneren.DealerEval.Application.Features.DBMs.Queries.SearchDBMs;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System;
using Lorneren.DealerEval.Web.Shared.Utilities;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using DealerQuery = Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers.Query;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.DBM
{
    [Authorize]
    [Route("/dbms")]
    [Layout(typeof(Shared.MainLayout))]
    public class Index : ComponentBase
    {
        /// <summary>
        /// SVG path markup passed as the dealer autocomplete's AdornmentIcon.
        /// </summary>
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        [Inject]
        private TimeProvider TimeProvider { get; set; }
        [Inject]
        private IDBMService DBMService { get; set; }
        [Inject]
        private IDealerService DealerService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// The reference capture in RenderTable replaces this placeholder once the table renders.
        /// Filter handlers call ReloadServerData on it so the table runs ServerReloadAsync again
        /// with the updated filter fields.
        /// </summary>
        private MudTable<DBMViewModel> _tableRef = new();
        /// <summary>
        /// Starts empty, so the first query carries no zone ids. ZonesChanged replaces it wholesale
        /// with the picker's selection.
        /// </summary>
        private IEnumerable<ZoneViewModel> _selectedZones = Array.Empty<ZoneViewModel>();
        private BusinessUnits _businessUnit;
        /// <summary>
        /// Null means no dealer filter. It is set from the autocomplete selection and goes back to
        /// null when that selection is cleared.
        /// </summary>
        private int? _dealerId;
        /// <summary>
        /// Holds the module imported in OnInitializedAsync and is handed to FileUtil.SaveAs by the
        /// export.
        /// </summary>
        private IJSObjectReference _jsModule;

        [Inject]
        public IDispatcher DBMDetailStateDispatcher { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
        }

        /// <summary>
        /// The table calls this through its ServerData attribute for the first load, for paging and
        /// sorting, and for every ReloadServerData. It reads the filter fields at call time, so
        /// each handler updates its field before it triggers a reload.
        /// </summary>
        private async Task<TableData<DBMViewModel>> ServerReloadAsync(TableState state, CancellationToken cancellationToken)
        {
            var orderBy = state.SortLabel ?? DBMViewModel.NameSort.Label;
            // With no sort label and SortDirection.None, OrderBy becomes NameSort's label, a space
            // and "Ascending". Sorting the Zone header descending gives ZoneByBUSort's label
            // followed by " Descending", because the enum name is interpolated.
            var sortDirection = state.SortDirection == SortDirection.None ? SortDirection.Ascending : state.SortDirection;
            var query = new Query
            {
                OrderBy = $"{orderBy} {sortDirection}",
                PageStart = state.Page,
                PageSize = state.PageSize,
                BusinessUnitId = _businessUnit.Value,
                DealerId = _dealerId,
                ZoneIds = _selectedZones.Select(x => x.Id)
            };
            var result = await DBMService.SearchDBMsAsync(query, cancellationToken);

            // TotalRecords drives the pager's page count, while Items holds only the requested
            // page.
            var tableData = new TableData<DBMViewModel>
            {
                TotalItems = result.TotalRecords,
                Items = result.Items
            };
            return tableData;
        }

        /// <summary>
        /// Receives the title component's SelectedBusinessUnitChanged. It stores the unit before
        /// reloading so that ServerReloadAsync sends the new BusinessUnitId.
        /// </summary>
        private void BusinessUnitChanged(BusinessUnits businessUnit)
        {
            _businessUnit = businessUnit;
            _tableRef?.ReloadServerData();
        }

        /// <summary>
        /// Receives the zone picker's change and replaces the selection before reloading, so the
        /// next query carries the new zone ids.
        /// </summary>
        private void ZonesChanged(IEnumerable<ZoneViewModel> zones)
        {
            _selectedZones = zones;
            _tableRef?.ReloadServerData();
        }

        /// <summary>
        /// Serves as the autocomplete's SearchFunc, which debounces input by 300 ms and sets the
        /// minimum length to two characters. Null or empty text returns an empty list without
        /// calling the dealer service.
        /// </summary>
        private async Task<IEnumerable<DealerViewModel>> OnDealerSearchAsync(string searchString, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(searchString))
            {
                return new List<DealerViewModel>();
            }

            // The raw text goes to the dealer search as its criteria, and results are ordered by
            // the dealer sort label ascending. Only the result's Items reach the dropdown.
            var query = new DealerQuery()
            {
                SearchCriteria = searchString,
                OrderBy = DealerViewModel.DealerSort.Label + " ascending"
            };

            var result = await DealerService.SearchAsync(query);
            return result.Items;
        }

        /// <summary>
        /// Receives the autocomplete's ValueChanged. Clearing the box, or emptying the text while
        /// ResetValueOnEmptyText is on, passes a null dealer, which sets _dealerId to null and
        /// drops the dealer filter. Returning the reload task lets the callback await it; a
        /// completed task is returned when there is no table reference.
        /// </summary>
        private Task OnDealerSelect(DealerViewModel dealer)
        {
            _dealerId = dealer?.DealerId;
            return _tableRef?.ReloadServerData() ?? Task.CompletedTask;
        }

        /// <summary>
        /// The export takes no query, so the current filters and sort do not shape its request. The
        /// file name is DBMExport_ followed by the UTC date from the injected TimeProvider in
        /// MM-dd-yyyy form, so near midnight it can differ from the user's local date.
        /// </summary>
        private async Task ExportToCsvAsync()
        {
            var fileData = await DBMService.GetDBMCsvExportAsync(CancellationToken.None);
            var fileDate = TimeProvider.GetUtcNow().ToString("MM-dd-yyyy");
            var fileName = $"DBMExport_{fileDate}.csv";
            await FileUtil.SaveAs(_jsModule, fileName, fileData);
        }

        /// <summary>
        /// Renders the page title, then two MudPaper panels whose content comes from RenderFilters
        /// and RenderTable. Sequence numbers are literals that must stay stable across renders so
        /// Blazor's diff can match frames. Each nested RenderFragment runs on its own builder, so
        /// its numbering stands apart from this method's numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The two content pieces render one after the other as a single browser title.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "DBMs | ");
                title.AddContent(3, "Lorneren Dealer Evaluation");
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(4);
            builder.AddAttribute(5, "Elevation", 0);
            builder.AddAttribute(6, "Square", true);
            builder.AddAttribute(7, "Class", "p-4 paper-border-bottom");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderFilters);
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(9);
            builder.AddAttribute(10, "Elevation", 0);
            builder.AddAttribute(11, "Square", true);
            builder.AddAttribute(12, "Class", "mt-1 p-4 paper-body");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderTable);
            builder.CloseComponent();
        }

        private void RenderFilters(RenderTreeBuilder builder)
        {
            // This first grid row holds the business-unit title selector and the export button,
            // pushed apart by justify-space-between.
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Spacing", 0);
            builder.AddAttribute(2, "Class", "mt-4 justify-space-between");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(4);
                grid.AddAttribute(5, "xs", 12);
                grid.AddAttribute(6, "sm", 9);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<BusinessUnitPageTitle>(8);
                    item.AddAttribute(9, "Title", "DBMs");
                    item.AddAttribute(10, "SelectedBusinessUnit", _businessUnit);
                    // The current unit goes down to the title and changes come back through
                    // BusinessUnitChanged, which also reloads the table.
                    item.AddAttribute(11, "SelectedBusinessUnitChanged", EventCallback.Factory.Create<BusinessUnits>(this, BusinessUnitChanged));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(12);
                grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<ProgressButton>(14);
                    item.AddAttribute(15, "Color", Color.Secondary);
                    item.AddAttribute(16, "Variant", Variant.Filled);
                    item.AddAttribute(17, "Size", Size.Medium);
                    item.AddAttribute(18, "DisableElevation", true);
                    // The button's click handler is the export task, which fetches the CSV and
                    // saves it through the JS module.
                    item.AddAttribute(19, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToCsvAsync));
                    item.AddAttribute(20, "Text", "Export Data");
                    item.AddAttribute(21, "InProgressText", "Exporting...");
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();

            // This second grid row holds the dealer search, a spacer and the zone picker.
            builder.OpenComponent<MudGrid>(22);
            builder.AddAttribute(23, "Spacing", 2);
            builder.AddAttribute(24, "Class", "mt-4");
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(26);
                grid.AddAttribute(27, "xs", 12);
                grid.AddAttribute(28, "md", 6);
                grid.AddAttribute(29, "ChildContent", (RenderFragment)RenderDealerSearch);
                grid.CloseComponent();

                // This item has no content. At md and wider it fills the other half of the row
                // beside the dealer search, so the zone picker begins a new row.
                grid.OpenComponent<MudItem>(30);
                grid.AddAttribute(31, "xs", 12);
                grid.AddAttribute(32, "md", 6);
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(33);
                grid.AddAttribute(34, "xs", 6);
                grid.AddAttribute(35, "sm", 3);
                grid.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<ZonePicker>(37);
                    // Only the change callback is passed, so the selection flows from the picker
                    // to the page and not back.
                    item.AddAttribute(38, "SelectedZonesChanged", EventCallback.Factory.Create<IEnumerable<ZoneViewModel>>(this, ZonesChanged));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderDealerSearch(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAutocomplete<DealerViewModel>>(0);
            // A selected dealer is displayed by name only.
            builder.AddAttribute(1, "ToStringFunc", new Func<DealerViewModel, string>(d => d.DealerName));
            builder.AddAttribute(2, "Class", "lorneren-input");
            builder.AddAttribute(3, "Label", "Search by Dealer Name or Number");
            builder.AddAttribute(4, "HelperText", "Enter at least two characters");
            builder.AddAttribute(5, "HelperTextOnFocus", true);
            builder.AddAttribute(6, "Adornment", Adornment.End);
            builder.AddAttribute(7, "Immediate", true);
            builder.AddAttribute(8, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<DealerViewModel>>>(OnDealerSearchAsync));
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<DealerViewModel>(this, OnDealerSelect));
            builder.AddAttribute(10, "ShowProgressIndicator", true);
            builder.AddAttribute(11, "ProgressIndicatorColor", Color.Secondary);
            // The two-character minimum matches the helper text and works with the empty-text
            // check in OnDealerSearchAsync.
            builder.AddAttribute(12, "MinCharacters", 2);
            builder.AddAttribute(13, "Clearable", true);
            // Together with Clearable, emptying the text resets the value to null, which reaches
            // OnDealerSelect and removes the dealer filter.
            builder.AddAttribute(14, "ResetValueOnEmptyText", true);
            builder.AddAttribute(15, "DebounceInterval", 300);
            builder.AddAttribute(16, "Variant", Variant.Filled);
            builder.AddAttribute(17, "Margin", Margin.Dense);
            builder.AddAttribute(18, "AdornmentIcon", SearchIcon);
            builder.AddAttribute(19, "IconSize", Size.Medium);
            builder.AddAttribute(20, "NoItemsTemplate", (RenderFragment)(template =>
            {
                template.OpenComponent<MudText>(21);
                template.AddAttribute(22, "Align", Align.Center);
                template.AddAttribute(23, "Class", "px-4 py-1");
                template.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, "No items found")));
                template.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<DBMViewModel>>(0);
            // With unsorted disabled, column clicks toggle between ascending and descending. The
            // None fallback in ServerReloadAsync therefore mainly covers the state before any sort
            // is applied.
            builder.AddAttribute(1, "AllowUnsorted", false);
            builder.AddAttribute(2, "ServerData", new Func<TableState, CancellationToken, Task<TableData<DBMViewModel>>>(ServerReloadAsync));
            builder.AddAttribute(3, "SortLabel", "Sort By");
            builder.AddAttribute(4, "Dense", true);
            builder.AddAttribute(5, "Elevation", 0);
            // The initial page size is 25, which is one of the pager's options below.
            builder.AddAttribute(6, "RowsPerPage", 25);
            builder.AddAttribute(7, "Hover", true);
            builder.AddAttribute(8, "Striped", true);
            builder.AddAttribute(9, "LoadingProgressColor", Color.Primary);
            builder.AddAttribute(10, "FixedHeader", true);
            builder.AddAttribute(11, "Bordered", false);
            builder.AddAttribute(12, "Square", true);
            builder.AddAttribute(13, "HorizontalScrollbar", true);
            builder.AddAttribute(14, "Outlined", true);
            builder.AddAttribute(15, "HeaderContent", (RenderFragment)RenderHeader);
            builder.AddAttribute(16, "RowTemplate", (RenderFragment<DBMViewModel>)RenderRow);
            builder.AddAttribute(17, "NoRecordsContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(18);
                content.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "No matching records found")));
                content.CloseComponent();
            }));
            builder.AddAttribute(21, "LoadingContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudText>(22);
                content.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, "Loading...")));
                content.CloseComponent();
            }));
            builder.AddAttribute(25, "PagerContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudTablePager>(26);
                content.AddAttribute(27, "PageSizeOptions", new int[] { 10, 25, 50, 100 });
                content.CloseComponent();
            }));
            // The capture follows all attributes, which Blazor requires, and replaces _tableRef
            // with the rendered table so filter handlers can reload it.
            builder.AddComponentReferenceCapture(28, reference => _tableRef = (MudTable<DBMViewModel>)reference);
            builder.CloseComponent();
        }

        /// <summary>
        /// Seven sortable headers, where only the DBM header sets an initial direction (Ascending).
        /// Each header's sort label is what ServerReloadAsync receives as state.SortLabel when that
        /// column is sorted.
        /// </summary>
        private static void RenderHeader(RenderTreeBuilder builder)
        {
            AddSortHeader(builder, 0, DBMViewModel.NameByBUSort.Label, "DBM", "left", SortDirection.Ascending);
            AddSortHeader(builder, 1, DBMViewModel.LastLoginByBUSort.Label, "Last Login", "left");
            AddSortHeader(builder, 2, DBMViewModel.ZoneByBUSort.Label, "Zone");
            AddSortHeader(builder, 3, DBMViewModel.CompliantByBUSort.Label, "Compliant");
            AddSortHeader(builder, 4, DBMViewModel.NotCompliantByBUSort.Label, "Not Compliant");
            AddSortHeader(builder, 5, DBMViewModel.OverrideByBUSort.Label, "Override");
            AddSortHeader(builder, 6, DBMViewModel.NoRecordByBUSort.Label, "No. of Record");
        }

        /// <summary>
        /// OpenRegion gives each call its own sequence scope, so the inner numbers 0 to 5 repeat
        /// safely across the seven calls. Optional attributes are simply skipped when not given,
        /// which leaves the header's defaults and keeps the remaining sequence numbers ascending.
        /// </summary>
        private static void AddSortHeader(RenderTreeBuilder builder, int sequence, string sortLabel, string text, string textAlign = null, SortDirection? initialDirection = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SortableMudHeader<DBMViewModel>>(0);
            if (initialDirection.HasValue)
            {
                builder.AddAttribute(1, "InitialDirection", initialDirection.Value);
            }
            builder.AddAttribute(2, "SortLabel", sortLabel);
            if (textAlign != null)
            {
                builder.AddAttribute(3, "TextAlign", textAlign);
            }
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one row for a DBM. The first cell links the full name to the detail route keyed
        /// by UserAccountId, using sequence numbers 0 to 8. Numbers 9 to 14 open the regions that
        /// AddCell uses for the other cells.
        /// </summary>
        private static RenderFragment RenderRow(DBMViewModel context) => row =>
        {
            row.OpenComponent<MudTd>(0);
            row.AddAttribute(1, "DataLabel", "DBM");
            row.AddAttribute(2, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenComponent<MudLink>(3);
                cell.AddAttribute(4, "Color", Color.Secondary);
                cell.AddAttribute(5, "Class", "mud-table-data");
                cell.AddAttribute(6, "Href", PageRoutes.DBM.Detail(context.UserAccountId));
                cell.AddAttribute(7, "ChildContent", (RenderFragment)(link => link.AddContent(8, context.FirstName + " " + context.LastName)));
                cell.CloseComponent();
            }));
            row.CloseComponent();

            // The UTC last-login value is converted to the running client's local time before
            // being formatted as MM/dd/yyyy. A missing value leaves the cell empty.
            var lastLogin = context.LastLoginDateUtc.HasValue
                ? context.LastLoginDateUtc.Value.ToLocalTime().ToString("MM/dd/yyyy")
                : string.Empty;

            AddCell(row, 9, "Last Login", "white-space:nowrap", lastLogin);
            AddCell(row, 10, "Zone", "text-align:center", context.Zone.Name);
            AddCell(row, 11, "Compliant", "text-align:center", context.Compliant);
            AddCell(row, 12, "Not Compliant", "text-align:center", context.NotCompliant);
            AddCell(row, 13, "Override", "text-align:center", context.Override);
            AddCell(row, 14, "No Record", "text-align:center", context.NoRecord);
        };

        /// <summary>
        /// Content is typed as object so one helper can render both strings and counts, with
        /// AddContent writing it as text. The region scopes the inner sequence numbers, as in
        /// AddSortHeader.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, string dataLabel, string style, object content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            builder.AddAttribute(1, "Style", style);
            builder.AddAttribute(2, "DataLabel", dataLabel);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(cell => cell.AddContent(4, content)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
