/*
 * Code-behind for a question group in the questionnaire editor. OnRenameInternal opens a
 * RenameDialog seeded with the group's current name, a 50-character limit, and a label, button
 * text and colour. If the user confirms, it raises OnRename with the old and new names.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

using MudBlazor;

using QuestionnairesSortableItem = Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList.SortableItem;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;

public partial class QuestionGroup : ComponentBase
{
    [Parameter]
    public QuestionnairesSortableItem Item { get; set; }

    [Parameter]
    public EventCallback<RenameQuestionEventArgs> OnRename { get; set; }

    /// <summary>
    /// Nothing happens when the dialog is cancelled. Otherwise the outcome goes only to the parent
    /// through OnRename, and this method does not alter Item itself.
    /// </summary>
    private async Task OnRenameInternal()
    {
        var parameters = new DialogParameters
        {
            { "Name", Item.Name},
            { "MaxLength", 50},
            { "Label", "Group Name"},
            { "ButtonText", "Rename"},
            { "Color", Color.Primary},
        };

        var options = Globals.DefaultDialogOptions;

        // The inner await returns the dialog reference once it is shown. The outer await on Result
        // waits until the dialog closes.
        var result = await (await DialogService.ShowAsync<RenameDialog>("Rename Group", parameters, options)).Result;

        if (!result.Canceled)
        {
            // Item.Name still holds the old name here, because nothing above changes it.
            // result.Data is cast to string, as RenameDialog is expected to return the entered
            // name.
            await OnRename.InvokeAsync(new RenameQuestionEventArgs { FromName = Item.Name, ToName = (string)result.Data });
        }
    }

    [Inject] private TimeProvider TimeProvider { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private Fluxor.IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }
}
