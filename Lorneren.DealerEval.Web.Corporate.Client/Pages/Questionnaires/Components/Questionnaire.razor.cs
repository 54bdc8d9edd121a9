/*
 * Code-behind for the questionnaire editor. It receives the questionnaire's sortable items and a
 * flag marking a new questionnaire. It exposes one callback each for adding, updating, cloning and
 * deleting a question, and for renaming a category or a group, so the parent can act on those
 * events.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

using MudBlazor;

using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;

using QuestionnairesSortableItem = Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList.SortableItem;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;

public partial class Questionnaire : ComponentBase
{
    /// <summary>
    /// Defaults to an empty list, so Items is non-null when the parent never sets it. A parent that
    /// binds null explicitly still replaces it.
    /// </summary>
    [Parameter]
    public List<QuestionnairesSortableItem> Items { get; set; } = new List<QuestionnairesSortableItem>();

    [Parameter]
    public bool IsNewQuestionnaire { get; set; }

    /// <summary>
    /// The four question callbacks share AddOrUpdateQuestionEventArgs, so one argument type carries
    /// the question for each kind of change.
    /// </summary>
    [Parameter]
    public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionAdded { get; set; }

    [Parameter]
    public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionUpdated { get; set; }

    [Parameter]
    public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionCloned { get; set; }

    [Parameter]
    public EventCallback<AddOrUpdateQuestionEventArgs> OnQuestionDeleted { get; set; }

    /// <summary>
    /// Both rename callbacks carry RenameQuestionEventArgs with FromName and ToName, the same shape
    /// QuestionGroup raises from its rename dialog.
    /// </summary>
    [Parameter]
    public EventCallback<RenameQuestionEventArgs> OnQuestionCategoryRenamed { get; set; }

    [Parameter]
    public EventCallback<RenameQuestionEventArgs> OnQuestionGroupRenamed { get; set; }

    [Inject] private TimeProvider TimeProvider { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }
}
