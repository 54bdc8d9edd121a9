/*
 * Maps /evaluations/{EvaluationIdParam}/{EvaluationAnswerIdParam}/history to an activity-log page
 * inside MainLayout. It sets the browser title and hands both raw route segments, unparsed, to
 * EvaluationHistory, which does all of the loading and display; the page itself keeps no state.
 */
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Evaluations.Components;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components.Authorization;


namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.EvaluationAnswers;

[Authorize]
[Route("/evaluations/{EvaluationIdParam}/{EvaluationAnswerIdParam}/history")]
[Layout(typeof(MainLayout))]
public class History : ComponentBase
{
    [Parameter]
    public string EvaluationIdParam { get; set; }

    [Parameter]
    public string EvaluationAnswerIdParam { get; set; }

    [Inject]
    private TimeProvider TimeProvider { get; set; } = null!;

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

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            // Together these produce the tab title "Activity Log | Lorneren Dealer Evaluation".
            titleBuilder.AddContent(2, "Activity Log | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        // Both values are passed on every render. Navigating between history URLs of the same
        // shape reuses this page instance, so EvaluationHistory receives the new parameters
        // instead of being recreated.
        builder.OpenComponent<EvaluationHistory>(5);
        builder.AddComponentParameter(6, "EvaluationIdParam", EvaluationIdParam);
        builder.AddComponentParameter(7, "EvaluationAnswerIdParam", EvaluationAnswerIdParam);
        builder.CloseComponent();
    }
}
