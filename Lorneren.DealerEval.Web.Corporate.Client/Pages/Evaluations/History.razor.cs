/*
 * Routed page that shows the activity log for one evaluation. It sets the browser title and
 * renders the EvaluationHistory component. The route segment is handed on as the raw string,
 * without being parsed here.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations;

[Authorize]
[Route("/evaluations/{EvaluationIdParam}/history")]
[Layout(typeof(Shared.MainLayout))]
public class History : ComponentBase
{
    [Parameter] public string EvaluationIdParam { get; set; }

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
    /// <summary>
    /// The render tree is built by hand instead of from Razor markup. The sequence numbers 0 to 5
    /// are fixed literals, so Blazor's diffing can match the same nodes from one render to the
    /// next.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // The title is given as a ChildContent fragment made of two text nodes, so the title reads
        // "Activity Log | Lorneren Dealer Evaluation".
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Activity Log | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();
        builder.OpenComponent<EvaluationHistory>(4);
        // EvaluationIdParam is passed exactly as it came from the route, so any parsing or
        // validation happens inside EvaluationHistory.
        builder.AddComponentParameter(5, "EvaluationIdParam", EvaluationIdParam);
        builder.CloseComponent();
    }
    #endregion
}
