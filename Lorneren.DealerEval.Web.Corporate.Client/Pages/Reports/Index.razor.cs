/*
 * Authorised reports page that lists monthly evaluation summaries in a server-paged table,
 * filtered by business unit and date range. On initialisation it sets the range to the current
 * calendar year, imports a JavaScript download helper, and asks the Fluxor store to load remote
 * data if that has not happened yet. The table pulls each page through ServerReload, which reads
 * the filter fields at call time. Filter handlers therefore update those fields first and then
 * call RefreshData to make the table fetch again. Row actions either stream a month's evaluations
 * to the browser as a CSV file through the JavaScript helper, or store that month as custom-report
 * filters and navigate to the custom report page.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using static Lorneren.DealerEval.Application.Features.Evaluations.Queries.GetEvaluationsCsv;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports;

[Authorize]
[Route("/reports")]
[Layout(typeof(Shared.MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Module imported in OnInitializedAsync and used by DownloadCSV to hand the file to the
    /// browser.
    /// </summary>
    private IJSObjectReference? _jsModule;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree once the table has rendered. It stays null
    /// before then, which RefreshData checks.
    /// </summary>
    private Web.Shared.Components.ReportTable? _table;
    /// <summary>
    /// Business unit filter. Its Value is sent as BusinessUnitId by both ServerReload and
    /// DownloadCSV.
    /// </summary>
    private BusinessUnits _businessUnit;
    /// <summary>
    /// Current date filter, passed to the summary query. A null range, or a null end, sends null
    /// for that date.
    /// </summary>
    private DateRange? _selectedDateRange;

    [Inject]
    public IState<AppState> AppState { get; set; } = null!;

    [Inject]
    private IReportService ReportService { get; set; } = null!;

    [Inject]
    private IEvaluationService EvaluationService { get; set; } = null!;

    [Inject]
    private IDateUtilities DateUtilities { get; set; } = null!;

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

    protected override async Task OnInitializedAsync()
    {
        // The default filter spans the whole current year, from its first second to its last,
        // until the user picks another range.
        _selectedDateRange = new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());

        // Data-based JS download
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/downloadScript.js");

        // Once AppState reports remote data as initialised, later visits to the page skip this
        // dispatch.
        if (!AppState.Value.RemoteDataIsInitialized)
        {
            Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Called by ReportTable on first load, on each page or sort change, and on ReloadServerData.
    /// The table state supplies page and sort, while the filters come from the fields as they are
    /// at call time.
    /// </summary>
    private async Task<TableData<EvaluationSummaryReportViewModel>> ServerReload(TableState state)
    {
        // Label and direction default independently. A null SortLabel with SortDirection.None
        // gives "<EvalMonthSort.Label> Descending", while a chosen label with no direction is
        // still sorted descending.
        var orderBy = state.SortLabel ?? EvaluationSummaryReportViewModel.EvalMonthSort.Label;
        var sortDirection = state.SortDirection == SortDirection.None ? SortDirection.Descending : state.SortDirection;

        // PageStart receives the table's page index unchanged and PageSize its rows per page. The
        // response's TotalRecords lets the table size its pager.
        var response = await ReportService.GenerateSummaryAsync(new Application.Features.Report.Queries.GenerateSummaryReport.Query()
        {
            OrderBy = $"{orderBy} {sortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize,
            FromDate = _selectedDateRange?.Start,
            ToDate = _selectedDateRange?.End,
            BusinessUnitId = _businessUnit.Value,
        });

        return new TableData<EvaluationSummaryReportViewModel>()
        {
            TotalItems = response.TotalRecords,
            Items = response.Items,
        };
    }

    private async Task OnDateRangeChangedAsync(DateRange selectedDateRange)
    {
        // A range with neither end set is ignored, which keeps the previous filter and skips the
        // reload. A range with only one end set is accepted.
        if (!selectedDateRange.Start.HasValue && !selectedDateRange.End.HasValue)
        {
            return;
        }

        // The field is stored before reloading because ServerReload reads the field, not an
        // argument.
        _selectedDateRange = selectedDateRange;
        await RefreshData();
    }

    private async Task BusinessUnitChangedAsync(BusinessUnits businessUnit)
    {
        _businessUnit = businessUnit;
        await RefreshData();
    }

    private async Task DownloadCSV(DateTime reportMonth)
    {
        try
        {
            // The export window is the month starting at reportMonth. The upper bound is one
            // millisecond before the next month starts, so the range is inclusive without touching
            // the following month. Only the business unit filter is applied here, not the page's
            // date range.
            var csvBuffer = await EvaluationService.GetCsvExportAsync(
                new Query
                {
                    Filters = new()
                    {
                        MinimumEvaluationDateTimeUtc = reportMonth,
                        MaximumEvaluationDateTimeUtc = reportMonth.AddMonths(1).AddMilliseconds(-1),
                        BusinessUnitId = _businessUnit.Value,
                    }
                }, CancellationToken.None);
            // The byte buffer is wrapped in a stream and passed to JavaScript through
            // DotNetStreamReference. The await using block disposes the stream only after the JS
            // call has finished.
            var stream = new MemoryStream(csvBuffer);

            await using (stream)
            {
                using var streamRef = new DotNetStreamReference(stream);
                // The name carries reportMonth as year-month, so each monthly export gets a
                // distinct file name.
                var filename = $"EvaluationReport_{reportMonth:yyyy-MM}.csv";

                // Data-based download
                await _jsModule!.InvokeVoidAsync("downloadFileFromStream", filename, streamRef);
            }
        }
        catch
        {
            // Any failure, whether in the export request or the JS call, is caught here and shown
            // to the user as a snackbar error instead of propagating to the table.
            Snackbar.Add("An error has occurred while downloading the file.", Severity.Error);
        }
    }

    private void NavigateToCustomReport(DateTime reportMonth)
    {
        // The filters cover the month starting at reportMonth and end one second before the next
        // month, whereas the CSV export ends one millisecond before it.
        var filter = new CustomReportFilters()
        {
            FromDate = reportMonth,
            ToDate = reportMonth.AddMonths(1).AddSeconds(-1),
        };

        // Dispatched before navigating, so the custom report page finds the filters already in the
        // store.
        Dispatcher.Dispatch(new CustomReportStateActions.SetFilters(filter));

        // forceLoad is false, so navigation stays inside the running app and the in-memory store
        // keeps the filters just set. replace is false, so this page stays in the browser history.
        NavigationManager.NavigateTo("/reports/custom", false, false);
    }

    private async Task RefreshData()
    {
        // Until the table has rendered and its reference is captured there is nothing to reload,
        // so the call does nothing.
        if (_table != null)
        {
            await _table.ReloadServerData();
        }
    }

    /// <summary>
    /// Hand-written render tree. Sequence numbers must stay constant per source position for
    /// Blazor's diffing, and gaps between them are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Reports | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(5);
        builder.AddComponentParameter(6, "Elevation", 0);
        builder.AddComponentParameter(7, "Square", true);
        builder.AddComponentParameter(8, "Class", "p-4");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<MudPaper>(10);
            headerBuilder.AddComponentParameter(11, "Elevation", 0);
            headerBuilder.AddComponentParameter(12, "Square", true);
            headerBuilder.AddComponentParameter(13, "Class", "paper-border-bottom");
            headerBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(titlePaperBuilder =>
            {
                titlePaperBuilder.OpenComponent<MudGrid>(15);
                titlePaperBuilder.AddComponentParameter(16, "Spacing", 0);
                titlePaperBuilder.AddComponentParameter(17, "Class", "mt-4 justify-space-between");
                titlePaperBuilder.AddAttribute(18, "ChildContent", (RenderFragment)(titleGridBuilder =>
                {
                    titleGridBuilder.OpenComponent<MudItem>(19);
                    titleGridBuilder.AddComponentParameter(20, "xs", 12);
                    titleGridBuilder.AddComponentParameter(21, "sm", 9);
                    titleGridBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(titleItemBuilder =>
                    {
                        titleItemBuilder.OpenComponent<Shared.Components.BusinessUnitPageTitle>(23);
                        titleItemBuilder.AddComponentParameter(24, "Title", "Reports");
                        titleItemBuilder.AddComponentParameter(25, "SelectedBusinessUnit", _businessUnit);
                        // Created with this as the receiver so the page re-renders after the
                        // handler and passes the new selection back down through
                        // SelectedBusinessUnit.
                        titleItemBuilder.AddComponentParameter(26, "SelectedBusinessUnitChanged",
                            EventCallback.Factory.Create<BusinessUnits>(this, BusinessUnitChangedAsync));
                        titleItemBuilder.CloseComponent();
                    }));
                    titleGridBuilder.CloseComponent();

                    titleGridBuilder.OpenComponent<MudItem>(28);
                    titleGridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(buttonItemBuilder =>
                    {
                        buttonItemBuilder.OpenComponent<MudButton>(30);
                        buttonItemBuilder.AddComponentParameter(31, "Color", Color.Primary);
                        buttonItemBuilder.AddComponentParameter(32, "Variant", Variant.Filled);
                        buttonItemBuilder.AddComponentParameter(33, "DropShadow", false);
                        // A plain link to the custom report builder. Unlike a row's View action,
                        // it puts no filters in the store.
                        buttonItemBuilder.AddComponentParameter(34, "Href", "/reports/custombuilder");
                        buttonItemBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.AddMarkupContent(36, "Custom Report");
                        }));
                        buttonItemBuilder.CloseComponent();
                    }));
                    titleGridBuilder.CloseComponent();
                }));
                titlePaperBuilder.CloseComponent();
            }));
            headerBuilder.CloseComponent();

            headerBuilder.OpenComponent<MudGrid>(38);
            headerBuilder.AddComponentParameter(39, "Spacing", 0);
            headerBuilder.AddComponentParameter(40, "Class", "mt-4");
            headerBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(filterGridBuilder =>
            {
                filterGridBuilder.OpenComponent<MudItem>(42);
                filterGridBuilder.AddComponentParameter(43, "xs", 12);
                filterGridBuilder.AddComponentParameter(44, "md", 5);
                filterGridBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(filterItemBuilder =>
                {
                    filterItemBuilder.OpenComponent<Web.Shared.Components.DateRangeFilter.DateRangeDropdownFilter>(46);
                    // Each selection flows into OnDateRangeChangedAsync, which ignores a range
                    // with neither end set.
                    filterItemBuilder.AddComponentParameter(47, "SelectedValueChanged",
                        EventCallback.Factory.Create<DateRange>(this, OnDateRangeChangedAsync));
                    filterItemBuilder.CloseComponent();
                }));
                filterGridBuilder.CloseComponent();
            }));
            headerBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(49);
        builder.AddComponentParameter(50, "Elevation", 0);
        builder.AddComponentParameter(51, "Square", true);
        builder.AddComponentParameter(52, "Outlined", false);
        builder.AddComponentParameter(53, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(54, "ChildContent", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenComponent<MudText>(55);
            bodyBuilder.AddComponentParameter(56, "Typo", Typo.input);
            bodyBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(58, "Monthly Dealer Evaluation Reports");
            }));
            bodyBuilder.CloseComponent();

            bodyBuilder.OpenComponent<Web.Shared.Components.ReportTable>(60);
            bodyBuilder.AddComponentParameter(61, "IncludeEvaluationTypeColumns", true);
            // The delegate the table calls to fetch each page. It is wrapped in an explicit Func
            // so its type matches the parameter exactly.
            bodyBuilder.AddComponentParameter(62, "ServerReload",
                new Func<TableState, Task<TableData<EvaluationSummaryReportViewModel>>>(ServerReload));
            // Both the View and Download actions hand back the row's report month, which
            // NavigateToCustomReport and DownloadCSV treat as the first instant of that month.
            bodyBuilder.AddComponentParameter(63, "OnView",
                EventCallback.Factory.Create<DateTime>(this, new Action<DateTime>(NavigateToCustomReport)));
            bodyBuilder.AddComponentParameter(64, "OnDownload",
                EventCallback.Factory.Create<DateTime>(this, new Func<DateTime, Task>(DownloadCSV)));
            // Captures the table instance after render so that RefreshData can call
            // ReloadServerData when a filter changes.
            bodyBuilder.AddComponentReferenceCapture(65, value => _table = (Web.Shared.Components.ReportTable)value);
            bodyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
