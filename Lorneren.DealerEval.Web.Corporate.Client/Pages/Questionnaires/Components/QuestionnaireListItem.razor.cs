/*
 * Renders one questionnaire as a row in a list by building its render tree by hand instead of from
 * Razor markup. BuildRenderTree wraps the row in an outlined MudPaper, and RenderContent fills it
 * with a clickable title and details area, three question-count chips drawn by RenderCount, and an
 * overflow menu drawn by RenderMenuItems. Edit and View Log navigate directly, while Delete and
 * Export report back to the parent through the OnDelete and OnDownload callbacks. The only mutable
 * state is _isDownloading, which the menu reads to disable and relabel Export while a download is
 * in progress.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;

public class QuestionnaireListItem : ComponentBase
{
    /// <summary>
    /// SVG path markup passed to MudMenu as its Icon parameter.
    /// </summary>
    private const string MoreVertIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    #region Injected

    [Inject] private TimeProvider TimeProvider { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private HttpClient HttpClient { get; set; } = null!;

    [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// Must be set before the first render, because BuildRenderTree dereferences it straight away.
    /// </summary>
    [Parameter] public QuestionnaireList Questionnaire { get; set; } = null!;
    [Parameter] public EventCallback<Guid> OnDelete { get; set; }
    [Parameter] public EventCallback<Guid> OnClone { get; set; }
    [Parameter] public EventCallback<QuestionnaireList> OnDownload { get; set; }

    #endregion


    /// <summary>
    /// True only while DownloadQuestionnaire awaits OnDownload; RenderMenuItems reads it on each
    /// render.
    /// </summary>
    bool _isDownloading = false;

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The status name is appended to the CSS class as "status-" plus the name, so styles can
        // vary per status.
        var status = QuestionnaireStatuses.FromValue(Questionnaire.QuestionnaireStatusId);

        builder.OpenElement(0, "div");
        builder.OpenComponent<MudPaper>(1);
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "Square", true);
        builder.AddComponentParameter(4, "Outlined", true);
        builder.AddComponentParameter(5, "Class", "questionnaire-list-item py-2 px-3 mb-2 status-" + status.Name);
        // Passing RenderContent as ChildContent gives it its own sequence-number space, which is
        // why its numbering restarts at 0.
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    void RenderContent(RenderTreeBuilder builder)
    {
        var status = QuestionnaireStatuses.FromValue(Questionnaire.QuestionnaireStatusId);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-between");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "questionnaire-details flex-grow-1");
        // Clicking anywhere in the title and details block does the same as the Edit menu item.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditQuestionnaire));

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "questionnaire-title");
        builder.AddContent(7, Questionnaire.QuestionnaireName);
        // The bracketed, upper-cased status tag appears only for non-Active statuses. Its sequence
        // numbers 8 to 12 stay fixed whether or not the block is emitted, so diffing still lines
        // up.
        if (status != QuestionnaireStatuses.Active)
        {
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "d-inline-block ml-2");
            builder.AddContent(10, "[");
            builder.AddContent(11, status.Name.ToUpper());
            builder.AddContent(12, "]");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "questionnaire-details");
        builder.AddMarkupContent(15, "<span>Last updated: </span>");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "style", "font-weight: 500;");
        // Converts the stored UTC time to the local time zone of the running process. It then
        // formats it as an abbreviated month, the day without a leading zero, the year, and a
        // 12-hour clock with AM/PM.
        builder.AddContent(18, Questionnaire.UpdatedDateUtc.ToLocalTime().ToString("MMM d, yyyy h:mm tt"));
        builder.CloseElement();
        builder.AddMarkupContent(19, "<span> by </span>");
        builder.OpenElement(20, "span");
        builder.AddAttribute(21, "style", "font-weight: 500;");
        builder.AddContent(22, Questionnaire.UpdatedByName);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "d-flex align-items-center");

        // Each call receives a single outer sequence number (26, 27, 28), and RenderCount wraps
        // its output in a region, so the inner numbers 0 to 11 can repeat across the three calls.
        RenderCount(builder, 26, Questionnaire.ExteriorQuestionCount, "d-flex align-items-center mr-4",
            "questionnaire-count mr-1 count-", Color.Secondary, "questionnaire-chip mr-1", "Exterior");
        RenderCount(builder, 27, Questionnaire.InteriorQuestionCount, "d-flex align-items-center mr-4",
            "questionnaire-count mr-1 count-", Color.Secondary, "questionnaire-chip mr-1", "Interior");
        RenderCount(builder, 28, Questionnaire.SpecialProjectQuestionCount, "d-flex align-items-center",
            "questionnaire-count mr-1 mud-info-text count-", Color.Info, "questionnaire-chip mr-2", "Special Project");

        builder.OpenElement(29, "div");
        builder.OpenComponent<MudMenu>(30);
        builder.AddComponentParameter(31, "Dense", true);
        builder.AddComponentParameter(32, "Class", "d-flex align-items-center");
        builder.AddComponentParameter(33, "Size", Size.Medium);
        builder.AddComponentParameter(34, "Icon", MoreVertIcon);
        builder.AddComponentParameter(35, "AnchorOrigin", Origin.BottomRight);
        builder.AddComponentParameter(36, "TransformOrigin", Origin.TopRight);
        builder.AddComponentParameter(37, "ChildContent", (RenderFragment)RenderMenuItems);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Draws one count and its chip; the count is nullable and its value selects the styling. A
    /// count of 3 gives the span class suffix "count-3", the active colour, and an enabled chip. A
    /// count of 0 gives "count-0", the default colour, and a disabled chip. A null count gives a
    /// bare "count-" suffix, no number, the default colour (null &gt; 0 is false), and an enabled
    /// chip (null == 0 is false).
    /// </summary>
    static void RenderCount(RenderTreeBuilder builder, int sequence, int? count, string groupClass,
        string countClass, Color activeColor, string chipClass, string label)
    {
        // OpenRegion isolates the sequence numbers inside this method from those of the caller.
        builder.OpenRegion(sequence);

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", groupClass);

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", countClass + count);
        builder.AddContent(4, (object?)count);
        builder.CloseElement();

        builder.OpenComponent<MudChip<string>>(5);
        builder.AddComponentParameter(6, "Color", count > 0 ? activeColor : Color.Default);
        builder.AddComponentParameter(7, "Disabled", count == 0);
        builder.AddComponentParameter(8, "Class", chipClass);
        builder.AddComponentParameter(9, "Size", Size.Medium);
        builder.AddComponentParameter(10, "Style", "border-radius: 3px;");
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, label)));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseRegion();
    }

    void RenderMenuItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudMenuItem>(0);
        // Callbacks created with this component as the receiver cause it to re-render after the
        // handler runs.
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditQuestionnaire));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, "Edit")));
        builder.CloseComponent();

        builder.OpenComponent<MudMenuItem>(3);
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteQuestionnaire));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(item => item.AddContent(0, "Delete")));
        builder.CloseComponent();

        builder.OpenComponent<MudMenuItem>(6);
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadQuestionnaire));
        // Disabling Export while a download is running keeps a second click from starting another
        // download over the first.
        builder.AddComponentParameter(8, "Disabled", _isDownloading);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(item => item.AddContent(0, _isDownloading ? "Exporting..." : "Export")));
        builder.CloseComponent();

        builder.OpenComponent<MudMenuItem>(10);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToLog));
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(item => item.AddContent(0, "View Log")));
        builder.CloseComponent();
    }

    #endregion

    void EditQuestionnaire()
    {
        NavigationManager.NavigateTo(PageRoutes.Questionnaires.Edit(Questionnaire.QuestionnaireId));
    }

    void GoToLog()
    {
        NavigationManager.NavigateTo(PageRoutes.Questionnaires.History(Questionnaire.QuestionnaireId));
    }

    async Task CloneQuestionnaire()
    {
        await OnClone.InvokeAsync(Questionnaire.QuestionnaireId);
    }

    /// <summary>
    /// Because the menu callback targets this component, it re-renders when this method first
    /// yields. That render shows "Exporting..." with the item disabled, and a second render after
    /// the await restores "Export".
    /// </summary>
    async Task DownloadQuestionnaire()
    {
        _isDownloading = true;
        await OnDownload.InvokeAsync(Questionnaire);
        _isDownloading = false;
    }

    /// <summary>
    /// Asks for confirmation in a ConfirmationDialog, passing the text, button label and colour as
    /// dialog parameters.
    /// </summary>
    async Task DeleteQuestionnaire()
    {
        var parameters = new DialogParameters
        {
            { "ContentText", "Are you sure you want to permanently delete this questionnaire?" },
            { "ButtonText", "Delete" },
            { "Color", Color.Error }
        };

        var dialog = await DialogService.ShowAsync<ConfirmationDialog>("Delete Questionnaire?", parameters, Globals.DefaultDialogOptions);
        var result = await dialog.Result;

        // The parent is notified with the questionnaire id only when the dialog was confirmed.
        // Dismissing or cancelling it does nothing further.
        if (!result.Canceled)
        {
            await OnDelete.InvokeAsync(Questionnaire.QuestionnaireId);
        }
    }
}
