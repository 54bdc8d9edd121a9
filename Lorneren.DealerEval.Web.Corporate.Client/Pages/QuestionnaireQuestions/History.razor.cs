/*
 * A page that shows one questionnaire question's change history as a server-paged, sortable table
 * with a date range filter and a text search. Initialization parses both route values as Guids,
 * loads the question summary, fills in the breadcrumbs and sets a current-year default date range.
 * The table calls ServerReload whenever it needs a page or a new sort, and that call turns the
 * table state and the filter fields into one search query. The search box and the date filter only
 * update those fields and then make the captured table reload. The markup is built by hand with
 * RenderTreeBuilder, and each section is placed in its own region.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Fluxor;
using MudBlazor;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.QuestionnaireQuestions;

/// <summary>
/// Both route segments arrive as strings and are checked as Guids in OnInitializedAsync, so a route
/// with non-Guid segments still matches and renders this page.
/// </summary>
[Authorize]
[Route("/questionnaires/{QuestionnaireIdParam}/{QuestionnaireQuestionIdParam}/history")]
[Layout(typeof(MainLayout))]
public class History : ComponentBase
{
    /// <summary>
    /// The add-reference capture at the end of RenderTable replaces this instance with the rendered
    /// table, so RefreshData reloads the table the user actually sees.
    /// </summary>
    private MudTable<QuestionnaireQuestionHistoryList> _table = new();

    /// <summary>
    /// Stays null until GetSummaryAsync succeeds, and the header shows "Loading..." in its place
    /// until then.
    /// </summary>
    private QuestionnaireQuestionSummaryResponse? _question;

    [Parameter]   
    public string QuestionnaireIdParam { get; set; } = default!;

    [Parameter]
    public string QuestionnaireQuestionIdParam { get; set; } = default!;


    [Inject]
    private IQuestionnaireQuestionService QuestionnaireQuestionService { get; set; } = default!;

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

    private Guid _questionnaireId;
    private Guid _questionnaireQuestionId;
    /// <summary>
    /// The date filter sets this range and ServerReload reads it; it can be null only before
    /// initialization or ServerReload fills it.
    /// </summary>
    private DateRange? _selectedDateRange;
    /// <summary>
    /// The debounced search box sets this text, and ServerReload passes it unchanged as
    /// SearchCriteria; it starts empty.
    /// </summary>
    private string _searchString = string.Empty;
    
    [Inject]
    public IDateUtilities DateUtilities { get; set; } = default!;

    /// <summary>
    /// The list keeps a fixed four-slot shape, and OnInitializedAsync replaces the two "Loading..."
    /// placeholders by index, so any change to the order here must be matched there.
    /// </summary>
    private readonly List<BreadcrumbItem> _breadcrumbs = new (4)
    {
        new("Questionnaires", "/questionnaires", false),
        new ("Loading...", "/questionnaires", false),
        new ("Loading...", null!, true),
        new ("Activity Log", null!, true),
    };

    protected override async Task OnInitializedAsync()
    {
        // If either parameter fails to parse, initialization stops early: the id fields keep their
        // default values, the breadcrumbs keep their placeholders and no date range is set here.
        if (!Guid.TryParse(QuestionnaireIdParam, out _questionnaireId))
        {
            return;
        }

        if (!Guid.TryParse(QuestionnaireQuestionIdParam, out _questionnaireQuestionId))
        {
            return;
        }
        
        // The render that happens while this await is pending also renders the table, so the table
        // can request data before the rest of this method runs.
        var result = await QuestionnaireQuestionService.GetSummaryAsync(_questionnaireId, _questionnaireQuestionId);
        
        // On failure only a snackbar is shown; _question stays null, so the header keeps its
        // "Loading..." text.
        if (!result.Succeeded)
        {
            Snackbar.Add("An error occurred while loading the question", Severity.Error);
            return;
        }

        _question = result.Data;
        
        // Remove the loading breadcrumbs and add the questionnaire and question names
        _breadcrumbs.RemoveAt(1);
        // Trace: [Questionnaires, Loading, Loading, Activity Log] becomes [Questionnaires,
        // Loading, Activity Log] after the first removal and [Questionnaires, Activity Log] after
        // the second, and the two inserts give [Questionnaires, name, description, Activity Log].
        _breadcrumbs.RemoveAt(1);
        // The questionnaire crumb links to its edit route, while the question crumb has no link
        // and is disabled, like the last crumb.
        _breadcrumbs.Insert(1, new(_question!.QuestionnaireName.Truncate(75), PageRoutes.Questionnaires.Edit(_questionnaireId)));
        _breadcrumbs.Insert(2, new(_question!.QuestionDescription.Truncate(75), default, true));
        
        // Show the current year of activity by default
        _selectedDateRange = new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());
    }

    /// <summary>
    /// Here we simply load the current page we're on.
    /// </summary>
    /// <param name="state">The <see cref="TableState"/> object containing the details about which page is being
    /// requested and what kind of sorting should be applied to the data.</param>
    /// <returns>Returns a Task of TableData of type QuestionnaireQuestionHistoryList containing the retrieved results from the query.</returns>
    private async Task<TableData<QuestionnaireQuestionHistoryList>> ServerReload(TableState state, CancellationToken cancellationToken)
    {
        // The table can load its first page before OnInitializedAsync has set the range, or after
        // it has returned early, so the same current-year default is applied here.
        _selectedDateRange ??= new DateRange(DateUtilities.GetFirstSecondOfCurrentYear(), DateUtilities.GetLastSecondOfCurrentYear());

        // OrderBy joins the sort label and direction with a space: clicking "Updated Date" gives
        // "UpdatedDateUtc Descending", and when unsorting leaves no label it comes out as " None".
        // A null start or end date becomes DateTime.MinValue through GetValueOrDefault.
        var request = new Lorneren.DealerEval.Application.Features.QuestionnaireQuestionQuestions.Queries.SearchQuestionnaireQuestionHistory.Query(_questionnaireId, _questionnaireQuestionId)
        {
            SearchCriteria = _searchString,
            StartDate = _selectedDateRange.Start.GetValueOrDefault(),
            EndDate = _selectedDateRange.End.GetValueOrDefault(),
            OrderBy = $"{state.SortLabel} {state.SortDirection}",
            PageStart = state.Page,
            PageSize = state.PageSize
        };

        // The query already carries both ids, and they are passed again as separate arguments to
        // the service call.
        var result = await QuestionnaireQuestionService.SearchHistoryAsync(_questionnaireId, _questionnaireQuestionId, request);

        // TotalItems gives the pager its page count, and Items fills only the current page.
        return new TableData<QuestionnaireQuestionHistoryList>
        {
            TotalItems = result.TotalRecords,
            Items = result.Items
        };
    }
    
    /// <summary>
    /// The search box calls this only after 300 ms without typing, not on every keystroke.
    /// </summary>
    private void OnSearch(string text)
    {
        _searchString = text;
        RefreshData();
    }

    /// <summary>
    /// ReloadServerData makes the table call ServerReload again with its current page and sort
    /// state, and the call picks up the new field values.
    /// </summary>
    private async Task RefreshData()
    {
        if (_table is not null)
        {
            await _table.ReloadServerData();
        }
    }
    
    /// <summary>
    /// The dropdown filter raises this callback with the range the user picks.
    /// </summary>
    private async Task DateFilterChanged(DateRange selectedDateRange)
    {
        // A range with both ends empty is ignored and the previous range stays; a range with only
        // one end empty is accepted.
        if (selectedDateRange.Start is null && selectedDateRange.End is null)
        {
            return;
        }

        _selectedDateRange = selectedDateRange;
        await RefreshData();
    }

    /// <summary>
    /// The sequence numbers must stay constant for each position so the diffing can match frames
    /// between renders; each helper opens a region so its own numbering can restart at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(0, "Activity Log | ");
            title.AddContent(1, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        RenderHeader(builder, 3);
        RenderBody(builder, 4);
        builder.CloseElement();
    }

    /// <summary>
    /// The title and subtext read _question on each render, so they switch from "Loading..." to
    /// real text after initialization triggers a re-render.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "Square", true);
        builder.AddAttribute(3, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(0, "div");
            paper.AddAttribute(1, "class", "d-flex align-items-center justify-content-between");
            paper.OpenElement(2, "div");
            paper.AddAttribute(3, "style", "width: 100%");

            paper.OpenComponent<MudText>(4);
            paper.AddAttribute(5, "Typo", Typo.h6);
            paper.AddAttribute(6, "Class", "page-title-highlight");
            paper.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Activity Log")));
            paper.CloseComponent();

            paper.OpenComponent<MudText>(8);
            paper.AddAttribute(9, "Typo", Typo.h6);
            paper.AddAttribute(10, "Class", "page-title");
            paper.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(0, _question?.QuestionnaireName ?? "Loading...")));
            paper.CloseComponent();

            paper.OpenElement(12, "div");
            paper.AddAttribute(13, "class", "page-title-subtext");
            paper.AddContent(14, _question?.QuestionDescription ?? "Loading...");
            paper.CloseElement();

            paper.OpenElement(15, "div");
            paper.OpenComponent<MudGrid>(16);
            paper.AddAttribute(17, "Spacing", 2);
            paper.AddAttribute(18, "Class", "mt-4");
            // RenderFilters fits the RenderFragment signature, so the method group becomes the
            // grid's child content directly.
            paper.AddAttribute(19, "ChildContent", (RenderFragment)RenderFilters);
            paper.CloseComponent();
            paper.CloseElement();

            paper.CloseElement();
            paper.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderFilters(RenderTreeBuilder grid)
    {
        // The date filter fills the row on extra-small screens and half of it from the sm
        // breakpoint upward.
        grid.OpenComponent<MudItem>(0);
        grid.AddAttribute(1, "xs", 12);
        grid.AddAttribute(2, "sm", 6);
        grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<DateRangeDropdownFilter>(0);
            item.AddAttribute(1, "SelectedValueChanged", EventCallback.Factory.Create<DateRange>(this, DateFilterChanged));
            item.AddAttribute(2, "IncludeFutureOption", false);
            item.CloseComponent();
        }));
        grid.CloseComponent();

        // The search field uses the md breakpoint for its half width, while the date filter uses
        // sm.
        grid.OpenComponent<MudItem>(4);
        grid.AddAttribute(5, "xs", 12);
        grid.AddAttribute(6, "md", 6);
        grid.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(0);
            item.AddAttribute(1, "Class", "lorneren-input");
            item.AddAttribute(2, "Label", "Search");
            item.AddAttribute(3, "Adornment", Adornment.End);
            item.AddAttribute(4, "Immediate", true);
            // With Immediate on, the value follows each keystroke, and DebounceInterval holds this
            // callback until 300 ms of quiet.
            item.AddAttribute(5, "OnDebounceIntervalElapsed", EventCallback.Factory.Create<string>(this, OnSearch));
            item.AddAttribute(6, "DebounceInterval", 300d);
            item.AddAttribute(7, "Variant", Variant.Filled);
            item.AddAttribute(8, "Margin", Margin.Dense);
            item.AddAttribute(9, "AdornmentIcon", Icons.Material.Filled.Search);
            item.AddAttribute(10, "IconSize", Size.Medium);
            item.CloseComponent();
        }));
        grid.CloseComponent();
    }

    /// <summary>
    /// The breadcrumbs share this paper with the table, which RenderTable places inside its own
    /// nested region.
    /// </summary>
    private void RenderBody(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, "Elevation", 0);
        builder.AddAttribute(2, "Square", true);
        builder.AddAttribute(3, "Outlined", false);
        builder.AddAttribute(4, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudBreadcrumbs>(0);
            // The same list instance is passed on each render, so the replacements made during
            // initialization show after the next render.
            paper.AddAttribute(1, "Items", _breadcrumbs);
            paper.AddAttribute(2, "Class", "p-0 mb-4");
            paper.CloseComponent();

            RenderTable(paper, 3);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderTable(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTable<QuestionnaireQuestionHistoryList>>(0);
        builder.AddAttribute(1, "Dense", false);
        // The table calls this delegate for the first load, for each page or page-size change and
        // for each sort change.
        builder.AddAttribute(2, "ServerData", new Func<TableState, CancellationToken, Task<TableData<QuestionnaireQuestionHistoryList>>>(ServerReload));
        builder.AddAttribute(3, "SortLabel", "Sort By");
        builder.AddAttribute(4, "Hover", true);
        builder.AddAttribute(5, "Elevation", 0);
        builder.AddAttribute(6, "RowsPerPage", 25);
        builder.AddAttribute(7, "Striped", true);
        builder.AddAttribute(8, "Square", true);
        builder.AddAttribute(9, "LoadingProgressColor", Color.Primary);
        builder.AddAttribute(10, "HorizontalScrollbar", true);
        builder.AddAttribute(11, "Outlined", false);
        builder.AddAttribute(12, "FixedHeader", true);
        builder.AddAttribute(13, "FixedFooter", true);
        builder.AddAttribute(14, "AllowUnsorted", true);
        // The first column takes the rest of the width, and the date column is fixed at 175
        // pixels.
        builder.AddAttribute(15, "ColGroup", (RenderFragment)(cols =>
            cols.AddMarkupContent(0, "<col>\r\n<col style=\"width: 175px;\">")));
        // Each SortLabel value here is the text that becomes the first word of OrderBy in
        // ServerReload.
        builder.AddAttribute(16, "HeaderContent", (RenderFragment)(header =>
        {
            header.OpenComponent<MudTh>(0);
            header.AddAttribute(1, "ChildContent", (RenderFragment)(th =>
            {
                th.OpenComponent<MudTableSortLabel<QuestionnaireQuestionHistoryList>>(0);
                th.AddAttribute(1, "SortLabel", "UpdatedByName");
                th.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Updated By")));
                th.CloseComponent();
            }));
            header.CloseComponent();

            header.OpenComponent<MudTh>(2);
            header.AddAttribute(3, "Style", "text-align: right");
            header.AddAttribute(4, "ChildContent", (RenderFragment)(th =>
            {
                th.OpenComponent<MudTableSortLabel<QuestionnaireQuestionHistoryList>>(0);
                // The date column starts sorted descending, so the first request asks for
                // "UpdatedDateUtc Descending" and the newest entries come first.
                th.AddAttribute(1, "InitialDirection", SortDirection.Descending);
                th.AddAttribute(2, "SortLabel", "UpdatedDateUtc");
                th.AddAttribute(3, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Updated Date")));
                th.CloseComponent();
            }));
            header.CloseComponent();
        }));
        // The outer lambda receives the row item and returns the fragment that renders that row's
        // two cells.
        builder.AddAttribute(17, "RowTemplate", (RenderFragment<QuestionnaireQuestionHistoryList>)(context => row =>
        {
            row.OpenComponent<MudTd>(0);
            row.AddAttribute(1, "DataLabel", "Updated By");
            row.AddAttribute(2, "ChildContent", (RenderFragment)(td => td.AddContent(0, context.UpdatedByName)));
            row.CloseComponent();

            row.OpenComponent<MudTd>(3);
            row.AddAttribute(4, "DataLabel", "Updated Date");
            row.AddAttribute(5, "Style", "text-align: right");
            // A missing date falls back to default(DateTime) before conversion to local time, and
            // the format gives an abbreviated month, day, year and 12-hour time with AM or PM.
            row.AddAttribute(6, "ChildContent", (RenderFragment)(td =>
                td.AddContent(0, context.UpdatedDateUtc.GetValueOrDefault().ToLocalTime().ToString("MMM d, yyyy h:mm tt"))));
            row.CloseComponent();
        }));
        builder.AddAttribute(18, "NoRecordsContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, "No matching records found")));
            content.CloseComponent();
        }));
        builder.AddAttribute(19, "LoadingContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Loading...")));
            content.CloseComponent();
        }));
        builder.AddAttribute(20, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudTablePager>(0);
            // The list includes 25, the table's starting RowsPerPage, so the pager can show that
            // starting size.
            pager.AddAttribute(1, "PageSizeOptions", new[] { 10, 25, 50, 100 });
            pager.CloseComponent();
        }));
        // The framework requires the reference capture after all of the component's attributes;
        // the reference is assigned after rendering and is what RefreshData uses.
        builder.AddComponentReferenceCapture(21, table => _table = (MudTable<QuestionnaireQuestionHistoryList>)table);
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
