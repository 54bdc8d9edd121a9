/*
 * Shows a paged, sortable activity log for a single questionnaire, identified by the GUID in the
 * route. Initialisation first sets a default date range for the current year, then loads the
 * questionnaire summary so the title and breadcrumbs can show its name. The MudTable pulls each
 * page through ServerReload, which builds a search query from shared fields: the parsed id, the
 * chosen date range, the search text, and the table's sort and page state. The date filter and the
 * debounced search box write to those fields and then call RefreshData, which makes the captured
 * table reference fetch again. The markup is built by hand in BuildRenderTree and its helper
 * fragments.
 */
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using static Lorneren.DealerEval.Application.Features.Questionnaires.Queries.SearchQuestionnaireHistory;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Fluxor;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires;

[Authorize]
[Route("/questionnaires/{QuestionnaireIdParam}/history")]
[Layout(typeof(MainLayout))]
public class History : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Bound from the route segment; OnInitializedAsync parses it into _questionnaireId.
    /// </summary>
    [Parameter]
    public string QuestionnaireIdParam { get; set; }

    #endregion

    #region Inject

    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }

    [Inject]
    private IQuestionnaireService QuestionnaireService { get; set; }

    [Inject]
    public IDateUtilities DateUtilities { get; set; }
    #endregion

    #region Fields

    /// <summary>
    /// SVG path markup passed as the search field's AdornmentIcon.
    /// </summary>
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    /// <summary>
    /// Replaced by the reference capture in BuildBody once the table renders; RefreshData calls
    /// reload on whatever instance this holds.
    /// </summary>
    private MudTable<QuestionnaireHistoryList> _table = new();
    /// <summary>
    /// Starts with a placeholder middle crumb; OnInitializedAsync rebuilds the list by index once
    /// the summary loads, so the order of these three items matters.
    /// </summary>
    private readonly List<BreadcrumbItem> _breadcrumbs =
    [
        new BreadcrumbItem("Questionnaires", "/questionnaires", false),
        new BreadcrumbItem("Loading...", "/questionnaires", false),
        new BreadcrumbItem("Activity Log", null, true)
    ];

    private QuestionnaireSummaryResponse _questionnaire;
    /// <summary>
    /// Stays Guid.Empty if the route value does not parse, because TryParse writes the default on
    /// failure; ServerReload sends this value as is.
    /// </summary>
    private Guid _questionnaireId;
    /// <summary>
    /// Read by ServerReload on every fetch; only DateFilterChanged replaces it after
    /// initialisation.
    /// </summary>
    private DateRange _selectedDateRange;
    /// <summary>
    /// Null until the first debounced search; sent unchanged as SearchCriteria.
    /// </summary>
    private string _searchString;

    #endregion

    #region Lifecycle

    /// <summary>
    /// Runs before OnInitializedAsync, so the range already holds the current year when the table
    /// first asks for data.
    /// </summary>
    protected override void OnInitialized()
    {
        _selectedDateRange = new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());
    }

    protected override async Task OnInitializedAsync()
    {
        // An unparseable id skips the summary load, so the breadcrumb placeholder and the
        // "Loading..." title remain.
        if (!Guid.TryParse(QuestionnaireIdParam, out _questionnaireId))
        {
            return;
        }

        var result = await QuestionnaireService.GetSummaryAsync(_questionnaireId);
        // On failure the page keeps its placeholders and shows only a snackbar; _questionnaire
        // stays null, and BuildHeader handles that with its fallback.
        if (!result.Succeeded)
        {
            Snackbar.Add("An error occurred while loading the question", Severity.Error);
            return;
        }

        _questionnaire = result.Data;

        // Trace: [Questionnaires, Loading..., Activity Log] becomes [Questionnaires, Activity Log]
        // after the first removal and [Questionnaires] after the second. The insert then gives
        // [Questionnaires, name], where the name links to the questionnaire's edit route.
        _breadcrumbs.RemoveAt(1);
        _breadcrumbs.RemoveAt(1);
        _breadcrumbs.Insert(1, new BreadcrumbItem(_questionnaire.QuestionnaireName.Truncate(75), Lorneren.DealerEval.Web.Shared.Configuration.PageRoutes.Questionnaires.Edit(_questionnaireId)));
    }
    #endregion


    #region Functions

    /// <summary>
    /// MudTable calls this through the ServerData attribute on its first load, on page, size or
    /// sort changes, and when ReloadServerData is called. The cancellation token is not passed to
    /// the service.
    /// </summary>
    private async Task<TableData<QuestionnaireHistoryList>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        // A null date bound becomes DateTime.MinValue through GetValueOrDefault. OrderBy joins the
        // sort label and the direction enum name, for example "UpdatedDateUtc Descending"; when
        // unsorted, a null label gives " None". PageStart gets MudTable's zero-based page index.
        var result = await QuestionnaireService.SearchHistoryAsync(_questionnaireId, new Query(_questionnaireId)
        {
            SearchCriteria = _searchString,
            StartDate = _selectedDateRange.Start.GetValueOrDefault(),
            EndDate = _selectedDateRange.End.GetValueOrDefault(),
            OrderBy = $"{state.SortLabel} {state.SortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize
        });

        // TotalItems lets the pager work out how many pages there are from the server count, not
        // from the items on this page.
        return new TableData<QuestionnaireHistoryList>
        {
            TotalItems = result.TotalRecords,
            Items = result.Items
        };
    }

    /// <summary>
    /// Invoked by the search field after 300 ms without typing, so the server is queried once per
    /// pause rather than on every keystroke.
    /// </summary>
    private async Task OnSearch(string text)
    {
        _searchString = text;
        await RefreshData();
    }

    private async Task RefreshData()
    {
        // Guards against calls that arrive while no table instance is held.
        if (_table is not null)
            await _table.ReloadServerData();
    }

    private async Task DateFilterChanged(DateRange selectedDateRange)
    {
        // A cleared filter (both ends null) is ignored, so the previous range and the current
        // results stay. A range with only one null end is accepted and reaches ServerReload as
        // MinValue.
        if (selectedDateRange.Start == null && selectedDateRange.End == null)
            return;

        _selectedDateRange = selectedDateRange;
        await RefreshData();
    }
    #endregion

    #region Rendering

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders. Each
    /// nested RenderFragment gets its own builder, which is why numbering starts again inside the
    /// lambdas.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Activity Log | ");
            title.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        builder.OpenElement(4, "div");

        builder.OpenComponent<MudPaper>(5);
        builder.AddAttribute(6, "Elevation", 0);
        builder.AddAttribute(7, "Square", true);
        builder.AddAttribute(8, "Class", "p-4 paper-border-bottom");
        // The header and body are separate methods wrapped as RenderFragments; each runs when
        // MudPaper renders its ChildContent.
        builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildHeader);
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(10);
        builder.AddAttribute(11, "Elevation", 0);
        builder.AddAttribute(12, "Square", true);
        builder.AddAttribute(13, "Outlined", false);
        builder.AddAttribute(14, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(15, "ChildContent", (RenderFragment)BuildBody);
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-between");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", "width: 100%");

        builder.OpenComponent<MudText>(4);
        builder.AddAttribute(5, "Typo", Typo.h6);
        builder.AddAttribute(6, "Class", "page-title-highlight");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, "Activity Log")));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(9);
        builder.AddAttribute(10, "Typo", Typo.h6);
        builder.AddAttribute(11, "Class", "page-title");
        // Re-evaluated on every render, so the real name replaces "Loading..." after
        // OnInitializedAsync stores the summary and the component re-renders.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13, _questionnaire?.QuestionnaireName ?? "Loading...")));
        builder.CloseComponent();

        builder.OpenElement(14, "div");
        builder.OpenComponent<MudGrid>(15);
        builder.AddAttribute(16, "Spacing", 2);
        builder.AddAttribute(17, "Class", "mt-4");
        builder.AddAttribute(18, "ChildContent", (RenderFragment)BuildFilters);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Both items take the full width on extra-small screens. The date filter goes to half width
    /// from sm up, the search box from md up.
    /// </summary>
    private void BuildFilters(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        builder.AddAttribute(2, "sm", 6);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<DateRangeDropdownFilter>(4);
            // Only the callback is wired, and no selected value is passed in, so the page's own
            // default range is not shown by this dropdown.
            item.AddAttribute(5, "SelectedValueChanged", EventCallback.Factory.Create<DateRange>(this, DateFilterChanged));
            item.AddAttribute(6, "IncludeFutureOption", false);
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(7);
        builder.AddAttribute(8, "xs", 12);
        builder.AddAttribute(9, "md", 6);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(11);
            item.AddAttribute(12, "Class", "lorneren-input");
            item.AddAttribute(13, "Label", "Search");
            item.AddAttribute(14, "Adornment", Adornment.End);
            // Immediate updates the value on each keystroke, which the debounce timer needs in
            // order to track typing; OnSearch is called only when the interval elapses.
            item.AddAttribute(15, "Immediate", true);
            item.AddAttribute(16, "OnDebounceIntervalElapsed", EventCallback.Factory.Create<string>(this, OnSearch));
            item.AddAttribute(17, "DebounceInterval", 300d);
            item.AddAttribute(18, "Variant", Variant.Filled);
            item.AddAttribute(19, "Margin", Margin.Dense);
            item.AddAttribute(20, "AdornmentIcon", SearchIcon);
            item.AddAttribute(21, "IconSize", Size.Medium);
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBreadcrumbs>(0);
        builder.AddAttribute(1, "Items", _breadcrumbs);
        builder.AddAttribute(2, "Class", "p-0 mb-4");
        builder.CloseComponent();

        builder.OpenComponent<MudTable<QuestionnaireHistoryList>>(3);
        builder.AddAttribute(4, "Outlined", false);
        // Supplying ServerData puts the table in server mode, so paging and sorting go through
        // ServerReload instead of sorting items in memory.
        builder.AddAttribute(5, "ServerData", new Func<TableState, CancellationToken, Task<TableData<QuestionnaireHistoryList>>>(ServerReload));
        builder.AddAttribute(6, "SortLabel", "Sort By");
        builder.AddAttribute(7, "Hover", true);
        builder.AddAttribute(8, "Elevation", 0);
        // 25 matches one of the PageSizeOptions below, so the pager's selector shows the initial
        // size.
        builder.AddAttribute(9, "RowsPerPage", 25);
        builder.AddAttribute(10, "Striped", true);
        builder.AddAttribute(11, "Dense", true);
        builder.AddAttribute(12, "LoadingProgressColor", Color.Primary);
        builder.AddAttribute(13, "FixedHeader", true);
        builder.AddAttribute(14, "Bordered", false);
        builder.AddAttribute(15, "HorizontalScrollbar", true);
        builder.AddAttribute(16, "AllowUnsorted", true);
        builder.AddAttribute(17, "Square", true);
        // Fixes the second (date) column at 175px and lets the first column take the rest of the
        // width.
        builder.AddAttribute(18, "ColGroup", (RenderFragment)(cols => cols.AddMarkupContent(19, "<col><col style=\"width: 175px;\">")));
        builder.AddAttribute(20, "HeaderContent", (RenderFragment)BuildTableHeader);
        // RowTemplate is generic over the row item: the outer lambda receives the item, and the
        // inner one is the fragment that draws its cells through BuildTableRow.
        builder.AddAttribute(21, "RowTemplate", (RenderFragment<QuestionnaireHistoryList>)(context => row => BuildTableRow(row, context)));
        builder.AddAttribute(22, "NoRecordsContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(23);
            content.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, "No matching records found")));
            content.CloseComponent();
        }));
        builder.AddAttribute(26, "LoadingContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(27);
            content.AddAttribute(28, "ChildContent", (RenderFragment)(text => text.AddContent(29, "Loading...")));
            content.CloseComponent();
        }));
        builder.AddAttribute(30, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudTablePager>(31);
            pager.AddAttribute(32, "PageSizeOptions", new[] { 10, 25, 50, 100 });
            pager.CloseComponent();
        }));
        // This capture is what connects _table to the rendered instance that RefreshData reloads.
        builder.AddComponentReferenceCapture(33, reference => _table = (MudTable<QuestionnaireHistoryList>)reference);
        builder.CloseComponent();
    }

    private void BuildTableHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTh>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(th =>
        {
            th.OpenComponent<MudTableSortLabel<QuestionnaireHistoryList>>(2);
            // The label string is sent to the server in OrderBy, so it must match a sortable field
            // name the search query accepts.
            th.AddAttribute(3, "SortLabel", "UpdatedByName");
            th.AddAttribute(4, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(5, "Updated By")));
            th.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(6);
        builder.AddAttribute(7, "Style", "text-align: right");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(th =>
        {
            th.OpenComponent<MudTableSortLabel<QuestionnaireHistoryList>>(9);
            // With InitialDirection set, the table starts sorted by update date descending, so the
            // first fetch requests the newest entries first.
            th.AddAttribute(10, "InitialDirection", SortDirection.Descending);
            th.AddAttribute(11, "SortLabel", "UpdatedDateUtc");
            th.AddAttribute(12, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(13, "Updated Date")));
            th.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static because it reads only the row passed in and no component state.
    /// </summary>
    private static void BuildTableRow(RenderTreeBuilder builder, QuestionnaireHistoryList context)
    {
        builder.OpenComponent<MudTd>(0);
        builder.AddAttribute(1, "DataLabel", "Updated By");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(td => td.AddContent(3, context.UpdatedByName)));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(4);
        builder.AddAttribute(5, "DataLabel", "Updated Date");
        builder.AddAttribute(6, "Style", "text-align: right");
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(td =>
            td.AddContent(8, context.UpdatedDateUtc.GetValueOrDefault().ToLocalTime().ToString("MMM d, yyyy h:mm tt"))));
        builder.CloseComponent();
    }
    #endregion
}
