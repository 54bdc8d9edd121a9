/*
 * Routed page for a single evaluation. It turns the route string into a Guid once, at
 * initialization, and passes that Guid to the EvaluationOverview component.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations;

[Authorize]
[Route("/evaluations/{EvaluationIdParam}")]
[Layout(typeof(Shared.MainLayout))]
public class Overview : ComponentBase
{
    #region Variables
    /// <summary>
    /// Holds the parsed route id. It stays at the default Guid value until OnInitializedAsync has
    /// run.
    /// </summary>
    private Guid _evaluationId;

    [Parameter] public string EvaluationIdParam { get; set; }
    #endregion

    #region Services
    [Inject] private TimeProvider TimeProvider { get; set; }

    [Inject] private NavigationManager NavigationManager { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Inject] private IDispatcher Dispatcher { get; set; }

    [Inject] private IDialogService DialogService { get; set; }

    [Inject] private HttpClient HttpClient { get; set; }

    [Inject] private AuthenticationStateProvider AuthState { get; set; }
    #endregion

    #region Functions
    protected override async Task OnInitializedAsync()
    {
        // The TryParse result is discarded. If the string is not a valid Guid, the out parameter
        // leaves _evaluationId at its default value. This runs once per component instance, so a
        // later change to EvaluationIdParam on the same instance is not parsed again.
        _ = Guid.TryParse(EvaluationIdParam, out _evaluationId);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EvaluationOverview>(0);
        // The child receives the parsed Guid, while History passes its child the raw string.
        builder.AddComponentParameter(1, "EvaluationId", _evaluationId);
        builder.CloseComponent();
    }
    #endregion
}
