/*
 * Shows the results of a custom report whose filters are stored in the Fluxor CustomReportState.
 * On initialization it reads those filters, sends the user back to /reports if there are none,
 * loads the report metrics and imports a JS module used to save files. The evaluations table pages
 * through EvaluationService using the sort from the table state, while CSV export gets the file
 * bytes from ReportService and saves them through the JS module. GetFilters builds the search
 * filters for the table search, the metrics and the export, so all three use the same criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Fluxor;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Lorneren.DealerEval.Web.Shared.Utilities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports;

[Authorize]
[Layout(typeof(Lorneren.DealerEval.Web.Corporate.Client.Shared.MainLayout))]
[Route("/reports/custom")]
public partial class CustomReportResults
{
    #region Properties

    [Inject] private TimeProvider TimeProvider { get; set; }

    [Inject] private IReportService ReportService { get; set; }
    [Inject] private IEvaluationService EvaluationService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    [Inject] private HttpClient HttpClient { get; set; }

    [Inject] private AuthenticationStateProvider AuthState { get; set; }

    [Inject] private IState<CustomReportState> State { get; set; }

    #endregion

    #region Fields

    private IJSObjectReference _jsModule;
    private ClaimsPrincipal _user;
    private Application.Features.Report.Models.CustomReportMetricsViewModel _metrics;

    EvaluationsTable _table = new();
    bool _csvDownloading;

    /// <summary>
    /// Copied from the state on initialization; null means no report was set up, and every method
    /// that reads it depends on initialization having found a value.
    /// </summary>
    CustomReportFilters _filters;

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        _user = (await AuthState.GetAuthenticationStateAsync()).User;
        _filters = State.Value.Filters;

        if (_filters == null)
        {
            // Returning here skips the metrics load and the JS import, so _metrics and _jsModule
            // stay null on this path.
            NavigationManager.NavigateTo("/reports", false);
            return;
        }

        await LoadMetricsAsync();

        // ExportToCsvAsync passes this module to FileUtil.SaveAs, so export relies on this import
        // having finished.
        _jsModule = await JSRuntime.InvokeAsync<IJSObjectReference>("import", "./js/saveAsFile.js");
    }

    #endregion

    #region Methods

    async Task<TableData<Application.Features.Evaluations.Models.EvaluationViewModel>> SearchEvaluationsAsync(
        TableState state)
    {
        // When the table has no sort label, the evaluation-date label is used, and a direction of
        // None becomes Descending. With no sort chosen, OrderBy is the evaluation-date label
        // followed by " Descending".
        var orderBy = state.SortLabel ?? Application.Features.Evaluations.Models.EvaluationViewModel.EvalDateSort.Label;
        var orderByDirection = state.SortDirection != SortDirection.None ? state.SortDirection : SortDirection.Descending;

        // Page and PageSize come straight from the MudBlazor table state, and the total record
        // count drives the table's pager.
        var evaluations = await EvaluationService.SearchAsync(new()
        {
            OrderBy = $"{orderBy} {orderByDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize,
            Filters = GetFilters()
        }, CancellationToken.None);

        return new()
        {
            TotalItems = evaluations.TotalRecords,
            Items = evaluations.Items
        };
    }
    
    async Task ExportToCsvAsync()
    {
        // Tracks whether a CSV download is in progress; it is set before the request and cleared
        // after the file is saved.
        _csvDownloading = true;

        // The export always sorts by evaluation date descending, whatever sort the table shows,
        // and sends no page values, only the filters and the questions-and-answers option.
        var bytes = await ReportService.GetCustomReportCsvExportAsync(new()
        {
            OrderBy = $"{Application.Features.Evaluations.Models.EvaluationViewModel.EvalDateSort.Label} {SortDirection.Descending}",
            Filters = GetFilters(),
            IncludeQuestionsAndAnswers = _filters.IncludeQuestionsAndAnswers
        }, CancellationToken.None);

        // The name uses local time formatted as month-day-year followed by the hour on a 24-hour
        // clock and the minutes.
        var fileName = $"CustomReport_{TimeProvider.GetUtcNow().ToLocalTime():MM-dd-yyyy-HHmm}.csv";

        await FileUtil.SaveAs(_jsModule, fileName, bytes);

        _csvDownloading = false;
    }

    async Task LoadMetricsAsync()
    {
        _metrics = await ReportService.GetReportMetricsAsync(new Application.Features.Report.Queries.GetCustomReportMetrics.Query
        {
            Filters = GetFilters()
        });
    }

    EvaluationsSearchFilters GetFilters()
    {
        // The single selected status list fills both DbmStatusIds and SalesStatusIds.
        return new EvaluationsSearchFilters
        {
            MinimumEvaluationDateTimeUtc = _filters.FromDate,
            MaximumEvaluationDateTimeUtc = _filters.ToDate,
            DbmStatusIds = _filters.SelectedEvaluationStatusIds,
            SalesStatusIds = _filters.SelectedEvaluationStatusIds,
            EvaluationTypeIds = _filters.SelectedEvaluationTypeIds,
            DealerIds = _filters.SelectedDealerIds,
            DealerLevels = _filters.SelectedLevelIds,
            SalesZoneIds = _filters.SelectedSalesZoneIds,
            DbmZoneIds = _filters.SelectedDBMZoneIds,
            SalesDistrictIds = _filters.SelectedSalesDistrictIds,
            DbmDistrictIds = _filters.SelectedDBMDistrictIds,
            States = _filters.SelectedStates
        };
    }

    string GetDataIncludedText()
    {
        // Null display texts are dropped, so no empty entries are joined. Two non-null texts "A"
        // and "B" give "A, B", and if every text is null the result is an empty string.
        var criteria = new List<string?>
        {
            _filters.SelectedEvaluationStatusesDisplayText,
            _filters.SelectedEvaluationTypesDisplayText,
            _filters.SelectedDealerIdsDisplayText,
            _filters.SelectedLevelIdsDisplayText,
            _filters.SelectedZoneIdsDisplayText,
            _filters.SelectedDistrictIdsDisplayText,
            _filters.SelectedStateIdsDisplayText
        }.Where(x => x != null);

        return string.Join(", ", criteria);
    }

    #endregion
}
