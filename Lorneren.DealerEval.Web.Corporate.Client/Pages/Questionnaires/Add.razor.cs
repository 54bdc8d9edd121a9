/*
 * Code-behind for an authorized page that creates a questionnaire. A submit event validates the
 * form, copies the submitted questionnaire into an AddQuestionnaireRequest and sends it through
 * the questionnaire service. A successful add shows a snackbar and opens the edit route for the
 * new id. A conflict asks in a confirmation dialog whether to resend the same request with Force
 * set. Failures go to one error handler that shows a snackbar and stores the returned messages in
 * _errors.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;


namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
public partial class Add
{
    [Inject]
    private TimeProvider TimeProvider { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = default!;
    [Inject]
    private IDialogService DialogService { get; set; } = default!;
    [Inject]
    private HttpClient HttpClient { get; set; } = default!;
    [Inject]
    private Microsoft.AspNetCore.Components.Authorization.AuthenticationStateProvider AuthState { get; set; } = default!;
    [Inject]
    private Services.Interfaces.IQuestionnaireService QuestionnaireService { get; set; } = default!;

    /// <summary>
    /// Set to default! and used without a null check, so it must refer to a rendered form before
    /// OnQuestionnaireAdded runs.
    /// </summary>
    private MudBlazor.MudForm _form = default!;
    /// <summary>
    /// Stays null until the first error, is cleared at the start of each submit and is replaced by
    /// HandleError.
    /// </summary>
    private IList<string>? _errors;
    private bool _isValid;

    /// <summary>
    /// Starting values for a new questionnaire: Compliance type, Powersports unit, DistrictDSM
    /// role, level 1 and Draft status.
    /// </summary>
    private readonly QuestionnaireModel _questionnaire = new()
    {
        QuestionnaireTypeId = QuestionnaireTypes.Compliance,
        BusinessUnitId = BusinessUnits.Powersports,
        RoleId = Roles.DistrictDSM,
        Level = 1,
        QuestionnaireStatusId = QuestionnaireStatuses.Draft,
    };

    private readonly List<MudBlazor.BreadcrumbItem> _breadcrumbs = new(2)
    {
        new MudBlazor.BreadcrumbItem("Questionnaires", "/questionnaires"),
        new MudBlazor.BreadcrumbItem("Add Questionnaire", null, true)
    };

    private async Task OnQuestionnaireAdded(AddOrUpdateQuestionnaireEventArgs arg)
    {
        // Empties the messages from a previous attempt so they are not shown with a new result.
        _errors?.Clear();
        await _form.Validate();
        // When validation fails, the method returns before any request is sent.
        if (_form.IsValid == false)
        {
            return;
        }
        // Values come from the event argument, not from _questionnaire.
        var request = new AddQuestionnaireRequest
        {
            QuestionnaireName = arg.Questionnaire.QuestionnaireName,
            QuestionnaireTypeId = arg.Questionnaire.QuestionnaireTypeId,
            Level = arg.Questionnaire.Level,
            RoleId = arg.Questionnaire.RoleId,
            BusinessUnitId = arg.Questionnaire.BusinessUnitId,
            QuestionnaireStatusId = arg.Questionnaire.QuestionnaireStatusId,
        };

        var result = await QuestionnaireService.AddQuestionnaireAsync(request);
        // A null result and a result with Succeeded false both take the error branch.
        if (result?.Succeeded == true)
        {
            if (result.Data.IsAdded)
            {
                Snackbar.Add("The questionnaire has been added successfully!", MudBlazor.Severity.Success);
                // GetValueOrDefault turns a missing id into 0, so the edit route is still built.
                NavigationManager.NavigateTo(PageRoutes.Questionnaires.Edit(result.Data.QuestionnaireId.GetValueOrDefault()), forceLoad: false);
            }
            else if (result.Data.IsConflict)
            {
                await HandleConflictAsync(request);
            }
        }
        else
        {
            HandleError(result, "An error occurred while adding the questionnaire");
        }
    }

    private async Task HandleConflictAsync(AddQuestionnaireRequest request)
    {
        // The type id is turned into its display name with QuestionnaireTypes.FromValue for the
        // message.
        var parameters = new MudBlazor.DialogParameters
        {
            { nameof(ConfirmationDialog.ContentText), $"A {QuestionnaireTypes.FromValue(request.QuestionnaireTypeId).Name} questionnaire already exists for the selected level, role, and business unit. Do you want to set the existing questionnaire to Inactive and set this new questionnaire to Active?" },
            { nameof(ConfirmationDialog.ButtonText), "Confirm" },
            { nameof(ConfirmationDialog.Color), Color.Error }
        };

        var dialog = await DialogService.ShowAsync<ConfirmationDialog>("Set Active Questionnaire?", parameters, Globals.DefaultDialogOptions);
        var result = await dialog.Result;
        // If the dialog is canceled, nothing is resent and nothing is shown.
        if (result.Canceled == false)
        {
            // The same request object is changed and sent again, so only Force differs from the
            // first call.
            request.Force = true;
            var forceResult = await QuestionnaireService.AddQuestionnaireAsync(request);
            if (forceResult?.Succeeded == true)
            {
                // With Force set, a result that reports no add is treated as an error, including a
                // second conflict.
                if (forceResult.Data.IsAdded)
                {
                    Snackbar.Add("The questionnaire has been added successfully!", MudBlazor.Severity.Success);
                    NavigationManager.NavigateTo(PageRoutes.Questionnaires.Edit(forceResult.Data.QuestionnaireId.GetValueOrDefault()), forceLoad: false);
                }
                else
                {
                    HandleError(forceResult, "An error occurred while adding the questionnaire");
                }
            }
            else
            {
                HandleError(forceResult, "An error occurred while adding the questionnaire");
            }
        }
    }

    private void HandleError(Application.Common.Models.ApiResult result, string message)
    {
        Snackbar.Add(message, MudBlazor.Severity.Error);
        // A null result leaves _errors null, so only the snackbar reports the failure.
        _errors = result?.Messages;
        // Requests a re-render so the new _errors value is shown.
        StateHasChanged();
    }

    private void GoToList() => NavigationManager.NavigateTo("/questionnaires", forceLoad: false);
}
