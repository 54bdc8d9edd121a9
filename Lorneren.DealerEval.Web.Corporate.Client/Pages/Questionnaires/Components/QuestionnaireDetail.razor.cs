/*
 * Code-behind for a form that adds or edits a questionnaire received as a cascading parameter,
 * with edits applied directly to that object. On initialization it keeps a deep copy of the
 * questionnaire and builds the list of business units offered to the signed-in user. Cancel copies
 * fields back from that copy and then raises OnCancel. AddOrUpdate validates the form and raises
 * OnAdd or OnUpdate depending on IsNew. It raises OnCancel afterwards only when the handler sets
 * Close on the shared event args.
 */
using System.Text.Json;
using Fluxor;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;

public partial class QuestionnaireDetail()
{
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

    private MudForm _form = null!;
    /// <summary>
    /// Snapshot taken at initialization, kept apart from Questionnaire so that Cancel can restore
    /// edited fields.
    /// </summary>
    private QuestionnaireModel _original = null!;

    [CascadingParameter]
    public QuestionnaireModel Questionnaire { get; set; } = null!;

    [Parameter]
    public EventCallback<AddOrUpdateQuestionnaireEventArgs> OnAdd { get; set; }
    [Parameter]
    public EventCallback<AddOrUpdateQuestionnaireEventArgs> OnUpdate { get; set; }
    [Parameter]
    public EventCallback OnCancel { get; set; }
    [Parameter]
    public bool IsNew { get; set; }
    [Parameter]
    public string? Category { get; set; } 

    private IList<BusinessUnits> _allowedBusinessUnits = [];
    
    protected override async Task OnInitializedAsync()
    {
        var state = await AuthState.GetAuthenticationStateAsync();
        // Serializing and deserializing yields an independent object, so later edits to
        // Questionnaire leave the snapshot unchanged.
        _original = JsonSerializer.Deserialize<QuestionnaireModel>(JsonSerializer.Serialize(Questionnaire))!;
        // Keeps enabled units whose Name is among the names GetBusinessUnits returns for the user,
        // ordered by Value.
        _allowedBusinessUnits = BusinessUnits.List.Where(x => state.User.GetBusinessUnits().Contains(x.Name)).Where(x => x.IsEnabled).OrderBy(x => x.Value).ToList();
    }

    private async Task Cancel()
    {
        // Only these six properties are copied back from the snapshot.
        Questionnaire.QuestionnaireName = _original.QuestionnaireName;
        Questionnaire.QuestionnaireTypeId = _original.QuestionnaireTypeId;
        Questionnaire.QuestionnaireStatusId = _original.QuestionnaireStatusId;
        Questionnaire.Level = _original.Level;
        Questionnaire.BusinessUnitId = _original.BusinessUnitId;
        Questionnaire.RoleId = _original.RoleId;

        await OnCancel.InvokeAsync();
    }

    private async Task AddOrUpdate()
    {
        await _form.Validate();
        // Returns early on failed validation, so neither OnAdd nor OnUpdate is raised.
        if (!_form.IsValid)
        {
            return;
        }
            
        var eventArgs = new AddOrUpdateQuestionnaireEventArgs()
        {
            Questionnaire = Questionnaire
        };
        if (IsNew)
        {
            await OnAdd.InvokeAsync(eventArgs);
        }
        else
        {
            await OnUpdate.InvokeAsync(eventArgs);
        }
            
        // The handler decides closing through Close; raising OnCancel here skips the field restore
        // that Cancel performs.
        if (eventArgs.Close)
        {
            await OnCancel.InvokeAsync();
        }
    }
}
