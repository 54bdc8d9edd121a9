/*
 * Renders the evaluation type picker as a CustomReportParameterPanel titled "Type". Inside is a
 * flat checkbox group with one item per value in _availableTypes, which comes from the base class.
 * The base also provides the panel summary through GetTypesMultiSelectText, the per-item labels
 * through GetDisplayText, and SelectedTypesChangedInternal, which receives every change to the
 * checked set. The injected services are declared here, but the render code shown does not use
 * them.
 */
using Fluxor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder 
{
    public partial class CustomReportEvaluationTypePicker
    {
        [Inject]
        private TimeProvider TimeProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// The sequence numbers are fixed literals, and the loop body reuses 9 and 11 for every
        /// item, relying on SetKey to tell the repeated items apart.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomReportParameterPanel>(0);
            builder.AddComponentParameter(1, "Name", "Type");
            // The header calls the base summary directly, so with nothing selected it shows the
            // "All" placeholder rather than "All Types".
            builder.AddComponentParameter(2, "SelectedValuesDisplayText", (Func<string>)GetTypesMultiSelectText);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.OpenComponent<CheckboxGroup<EvaluationTypes>>(4);
                // No CompareStringFunc is passed here, unlike the district and zone pickers, so
                // matching selected values is left to CheckboxGroup's own handling of
                // EvaluationTypes values.
                panelBuilder.AddComponentParameter(5, "DisplayTextFunc", (Func<EvaluationTypes, string>)GetDisplayText);
                panelBuilder.AddComponentParameter(6, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IEnumerable<EvaluationTypes>>(this, SelectedTypesChangedInternal));
                // Label for the group's select-all control, which covers every type listed below.
                panelBuilder.AddComponentParameter(7, "SelectAllText", "All Evaluations");
                panelBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    foreach (var evalType in _availableTypes)
                    {
                        groupBuilder.OpenComponent<CheckboxGroupItem<EvaluationTypes>>(9);
                        // Each enum value is its own key, so each value in _availableTypes yields
                        // a separate checkbox that stays stable across re-renders.
                        groupBuilder.SetKey(evalType);
                        groupBuilder.AddComponentParameter(11, "Value", evalType);
                        groupBuilder.CloseComponent();
                    }
                }));
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
