/*
 * Renders a stack of four metric cards that summarise a custom report: a unique-dealer count, then
 * one card each for the compliant, not-compliant and override evaluation statuses. The parent
 * supplies the figures through Metrics and picks the layout direction through AsRow. The tree is
 * rebuilt from those two parameters on every render, so the component holds no state of its own
 * between renders. Each status card takes its colour from the matching EvaluationStatuses entry
 * and labels itself with an EvaluationStatusChip keyed by that same entry's Value, so the colour
 * and the chip always describe one status.
 */
using System;
using System.Net.Http;
using Fluxor;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components;

public class CustomReportMetrics : ComponentBase
{
    /// <summary>
    /// Figures for the cards. They are read with ?. in the render tree, so a null value renders
    /// every card with a null Metric instead of throwing.
    /// </summary>
    [Parameter]
    public CustomReportMetricsViewModel Metrics { get; set; } = null!;

    /// <summary>
    /// Passed straight to MudStack's Row parameter. True lays the cards side by side, and false
    /// (the default) stacks them vertically.
    /// </summary>
    [Parameter]
    public bool AsRow { get; set; } = false;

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

    /// <summary>
    /// Hand-written render tree. The integer sequence numbers let Blazor's diff match frames across
    /// renders, so each must stay constant and unique for its source position when editing. Gaps
    /// between the numbers are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", AsRow);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(stackBuilder =>
        {
            stackBuilder.OpenComponent<MetricCard>(3);
            // The dealer card uses a theme colour through Color, while the status cards below pass
            // ColorHex taken from their status.
            stackBuilder.AddComponentParameter(4, "Color", (Color?)Color.Secondary);
            stackBuilder.AddComponentParameter(5, "Metric", Metrics?.UniqueDealers);
            stackBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.AddMarkupContent(7, "Unique Dealers");
            }));
            stackBuilder.CloseComponent();

            stackBuilder.OpenComponent<MetricCard>(9);
            // The card colour and the chip below both come from EvaluationStatuses.Compliant, so
            // changing the status means changing it in both places. The same pairing holds for the
            // two cards that follow.
            stackBuilder.AddComponentParameter(10, "ColorHex", EvaluationStatuses.Compliant.GetStatusColorHexCode());
            stackBuilder.AddComponentParameter(11, "Metric", Metrics?.Compliant);
            stackBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<EvaluationStatusChip>(13);
                cardBuilder.AddComponentParameter(14, "EvaluationStatusId", EvaluationStatuses.Compliant.Value);
                cardBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(chipBuilder =>
                {
                    chipBuilder.AddMarkupContent(16, "Compliant");
                }));
                cardBuilder.CloseComponent();
            }));
            stackBuilder.CloseComponent();

            stackBuilder.OpenComponent<MetricCard>(18);
            stackBuilder.AddComponentParameter(19, "ColorHex", EvaluationStatuses.NotCompliant.GetStatusColorHexCode());
            stackBuilder.AddComponentParameter(20, "Metric", Metrics?.NotCompliant);
            stackBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<EvaluationStatusChip>(22);
                cardBuilder.AddComponentParameter(23, "EvaluationStatusId", EvaluationStatuses.NotCompliant.Value);
                cardBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(chipBuilder =>
                {
                    chipBuilder.AddMarkupContent(25, "Not Compliant");
                }));
                cardBuilder.CloseComponent();
            }));
            stackBuilder.CloseComponent();

            stackBuilder.OpenComponent<MetricCard>(27);
            stackBuilder.AddComponentParameter(28, "ColorHex", EvaluationStatuses.Override.GetStatusColorHexCode());
            stackBuilder.AddComponentParameter(29, "Metric", Metrics?.Override);
            stackBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(cardBuilder =>
            {
                cardBuilder.OpenComponent<EvaluationStatusChip>(31);
                cardBuilder.AddComponentParameter(32, "EvaluationStatusId", EvaluationStatuses.Override.Value);
                cardBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(chipBuilder =>
                {
                    chipBuilder.AddMarkupContent(34, "Override");
                }));
                cardBuilder.CloseComponent();
            }));
            stackBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
