/*
 * Renders the evaluation status filter for custom reports as a collapsible "Status" panel holding
 * a checkbox group, with one item per entry in _availableStatuses. The current SelectedStatuses
 * are passed in, and changes go to SelectedStatusesChangedInternal; both come from
 * EvaluationStatusPickerBase. The panel header shows the text from GetStatusesMultiSelectText.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport;

public class CustomReportEvaluationStatusPicker : EvaluationStatusPickerBase
{
    /// <summary>
    /// GetCustomReportDisplayText swaps only text equal to this value, so the two must stay in
    /// step.
    /// </summary>
    protected override string _placeholder => "All";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomReportParameterPanel>(0);
        builder.AddComponentParameter(1, "Name", "Status");
        builder.AddComponentParameter(2, "SelectedValuesDisplayText", new Func<string>(GetStatusesMultiSelectText));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            panelBuilder.OpenComponent<CheckboxGroup<EvaluationStatuses>>(4);
            panelBuilder.AddComponentParameter(5, "DisplayTextFunc", new Func<EvaluationStatuses, string>(GetDisplayText));
            panelBuilder.AddComponentParameter(6, "SelectedValues", SelectedStatuses);
            panelBuilder.AddComponentParameter(7, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<EvaluationStatuses>>(this, SelectedStatusesChangedInternal));
            panelBuilder.AddComponentParameter(8, "SelectAllText", "All Evaluations");
            panelBuilder.AddComponentParameter(9, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                foreach (var status in _availableStatuses)
                {
                    groupBuilder.OpenComponent<CheckboxGroupItem<EvaluationStatuses>>(10);
                    groupBuilder.AddComponentParameter(11, "Value", status);
                    groupBuilder.CloseComponent();
                }
            }));
            panelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static, so callers can get the default label without a picker instance.
    /// </summary>
    public static string GetDefaultCustomReportDisplayText()
    {
        return "All Statuses";
    }

    /// <summary>
    /// Reuses the panel text but replaces the exact placeholder "All" with "All Statuses"; any
    /// other text is returned unchanged. The == comparison is ordinal and case-sensitive, so "all"
    /// would pass through as is.
    /// </summary>
    public string GetCustomReportDisplayText()
    {
        var multiSelectText = GetStatusesMultiSelectText();
        multiSelectText = multiSelectText == _placeholder ? GetDefaultCustomReportDisplayText() : multiSelectText;
        return multiSelectText;
    }


    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }
}
