/*
 * Loads one evaluation's overview from the route parameters and shows a server-paged table of its
 * answer-change history. OnInitializedAsync sets a current-year date range, parses the evaluation
 * id and an optional answer id, fetches the overview and rewrites the breadcrumbs. The table calls
 * ServerReload on every page or sort change. ServerReload builds its query from the ids, the date
 * range and the search text held in fields. The date and search handlers update those fields and
 * then ask the table to reload.
 */
#pragma warning disable CA1707 // Identifiers should not contain underscores
using System.ComponentModel.DataAnnotations;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations.Components;

public partial class EvaluationHistory
{
    [Parameter]
    public string? EvaluationIdParam { get; set; }
    
    [Parameter]
    public string? EvaluationAnswerIdParam { get; set; }
    
    /// <summary>
    /// The middle entry is a placeholder that is replaced by the dealer's display text once the
    /// overview loads. The last entry is the active crumb and has no link.
    /// </summary>
    private readonly List<BreadcrumbItem> _breadcrumbs =
    [
        new("Evaluations", "/evaluations"),
        new("Loading...", "/evaluations"),
        new("Activity Log", null, true)
    ];
    
    [Inject]
    private TimeProvider TimeProvider { get; set; } = null!;
    
    [Inject]
    public IEvaluationService EvaluationService { get; set; } = null!;
    
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;
    
    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;
    
    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    
    [Inject]
    private HttpClient HttpClient { get; set; } = null!;
    
    [Inject] 
    private AuthenticationStateProvider AuthState { get; set; } = null!;
    
    [Inject] 
    public IImageService ImageService { get; set; } = null!;
    
    [Inject]
    public IDateUtilities DateUtilities { get; set; } = null!;
    
    private EvaluationOverviewViewModel _evaluationOverview = new();
    private Guid _evaluationId;
    private Guid? _evaluationAnswerId;
    
    protected override async Task OnInitializedAsync()
    {
        // Set before any early return because ServerReload reads this range whenever the table
        // loads.
        _selectedDateRange = new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());
        // When the id is missing or invalid, the method stops here, so the breadcrumb stays
        // "Loading..." and the overview stays empty.
        if (!Guid.TryParse(EvaluationIdParam, out _evaluationId)) return;
        // The answer id is optional; if it is absent or invalid, it stays null and the history is
        // not limited to one answer.
        if (Guid.TryParse(EvaluationAnswerIdParam, out var evaluationAnswerId)) _evaluationAnswerId = evaluationAnswerId;
        
        var apiResult = await EvaluationService.GetOverviewAsync(_evaluationId, CancellationToken.None);
        if (apiResult.Succeeded)
        {
            _evaluationOverview = apiResult.Data;
            
            // Removing and then inserting at index 1 keeps the placeholder's position for the
            // dealer crumb, which links to the evaluation overview.
            _breadcrumbs.RemoveAt(1);
            _breadcrumbs.Insert(1, new BreadcrumbItem(_evaluationOverview.DealerDisplay, PageRoutes.Evaluations.Overview(_evaluationId)));
            
            // Inserted at index 2, ahead of "Activity Log", giving Evaluations > dealer > question
            // (cut to 50 characters) > Activity Log.
            if (_evaluationAnswerId != null) _breadcrumbs.Insert(2, new BreadcrumbItem(_evaluationOverview.GetAnswerById(_evaluationAnswerId.Value).QuestionDescription.Truncate(50), null, true));
        } 
        else
        { 
           Snackbar.Add("An error occurred while loading the evaluation", Severity.Error);
        }
    }
    
    private MudTable<EvaluationAnswerHistoryListViewModel> _table = new();
    private string _searchString = "";
    private DateRange _selectedDateRange = null!;
    
    /// <summary>
    /// MudTable calls this with its current page, page size and sort state; the results fill one
    /// page of rows.
    /// </summary>
    private async Task<TableData<EvaluationAnswerHistoryListViewModel>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        var apiResult = await EvaluationService.SearchHistoryAsync(
            new SearchEvaluationHistory.Query(
                _evaluationId,
                _evaluationAnswerId,
                null,
                null,
                null)
            {
                OrderBy = $"{state.SortLabel} {state.SortDirection}",
                PageStart = state.Page,
                PageSize = state.PageSize,
                MinimumChangedDateUtc = _selectedDateRange?.Start,
                MaximumChangedDateUtc = _selectedDateRange?.End,
                SearchText = _searchString,
            }, cancellationToken);
        
        if (!apiResult.Succeeded)
        {
            Snackbar.Add("Error retrieving evaluation history");
            // On failure, the table is cleared to zero rows instead of throwing.
            return new TableData<EvaluationAnswerHistoryListViewModel> { TotalItems = 0, Items = [] };
        }
        
        return new TableData<EvaluationAnswerHistoryListViewModel>
        {
            TotalItems = apiResult.Data.TotalRecords,
            Items = apiResult.Data.Items
        };
    }
    
    private async Task DateFilterChangedAsync(DateRange selectedDateRange)
    {
        // A range with both ends cleared is ignored, so the previous filter stays in effect.
        if (!selectedDateRange.Start.HasValue && !selectedDateRange.End.HasValue)
            return;

        _selectedDateRange = selectedDateRange;
        // Sorting state is reinitialized before the reload so the new range is queried from the
        // table's starting sort.
        _table.TableContext.InitializeSorting();
        await RefreshData();
    }
    
    private Task OnSearch(string text)
    {
        // Stored in a field so that the next ServerReload sends it as SearchText.
        _searchString = text;
        return RefreshData();
    }
    
    /// <summary>
    /// Makes the table call ServerReload again with its current state.
    /// </summary>
    private Task RefreshData() => _table?.ReloadServerData();
}
