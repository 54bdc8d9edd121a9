/*
 * Renders the custom report's state filter as a CustomReportParameterPanel titled State, whose
 * body is a CheckboxGroup with one item per entry in the inherited _availableStates. Several
 * inherited members are passed into the tree: GetMultiSelectText feeds the panel caption,
 * GetDisplayText goes to the group as DisplayTextFunc, and selection changes go to
 * SelectedStatesChangedInternal. The overridden placeholder "All" is what
 * GetCustomReportDisplayText compares against to choose the longer "All States" label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using MudBlazor;

using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport;

public class CustomReportStatePicker : StatePickerBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomReportParameterPanel>(0);
        builder.AddComponentParameter(1, "Name", "State");
        // The method is passed as a delegate rather than as its current result, so the caption is
        // re-evaluated each time the panel renders.
        builder.AddComponentParameter(2, "SelectedValuesDisplayText", new Func<string>(GetMultiSelectText));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            panelBuilder.OpenComponent<CheckboxGroup<USStateOrTerritory>>(4);
            panelBuilder.AddComponentParameter(5, "DisplayTextFunc", new Func<USStateOrTerritory, string>(GetDisplayText));
            panelBuilder.AddComponentParameter(6, "SelectedValuesChanged",
                EventCallback.Factory.Create<IEnumerable<USStateOrTerritory>>(this, SelectedStatesChangedInternal));
            panelBuilder.AddComponentParameter(7, "SelectAllText", "All States");
            panelBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                groupBuilder.OpenComponent<MudGrid>(9);
                groupBuilder.AddComponentParameter(10, "Spacing", 0);
                groupBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<MudItem>(12);
                    // The list spans the full row on extra-small screens, half on medium and a
                    // third on large and up (12, 6 and 4 of 12 grid columns).
                    gridBuilder.AddComponentParameter(13, "xs", 12);
                    gridBuilder.AddComponentParameter(14, "md", 6);
                    gridBuilder.AddComponentParameter(15, "lg", 4);
                    gridBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(itemBuilder =>
                    {
                        itemBuilder.OpenComponent<MudPaper>(17);
                        itemBuilder.AddComponentParameter(18, "Elevation", 0);
                        // The height is capped at 300px and the list scrolls inside it, so a long
                        // list does not stretch the panel.
                        itemBuilder.AddComponentParameter(19, "MaxHeight", "300px");
                        itemBuilder.AddComponentParameter(20, "Class", "overflow-y-auto");
                        itemBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(paperBuilder =>
                        {
                            // Every item reuses sequence 22, as loop-generated frames do. With no
                            // key set, Blazor matches these items by position, so reordering
                            // _availableStates hands existing checkboxes new values rather than
                            // moving them.
                            foreach (var state in _availableStates)
                            {
                                paperBuilder.OpenComponent<CheckboxGroupItem<USStateOrTerritory>>(22);
                                paperBuilder.AddComponentParameter(23, "Value", state);
                                paperBuilder.CloseComponent();
                            }
                        }));
                        itemBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                groupBuilder.CloseComponent();
            }));
            panelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override string _placeholder { get; } = "All";

    public static string GetDefaultCustomReportDisplayText()
    {
        return "All States";
    }

    /// <summary>
    /// Example: a multi-select text of "All" becomes "All States". Any other text passes through
    /// unchanged.
    /// </summary>
    public string GetCustomReportDisplayText()
    {
        var multiSelectText = GetMultiSelectText();
        multiSelectText = multiSelectText == _placeholder ? GetDefaultCustomReportDisplayText() : multiSelectText;
        return multiSelectText;
    }

    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
}
