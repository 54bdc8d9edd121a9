/*
 * Renders a multi-select dropdown of evaluation types whose items, placeholder and callbacks all
 * come from members of EvaluationTypePickerBase. Each entry in _availableTypes becomes one option,
 * and GetDisplayText supplies its text. GetTypesMultiSelectText builds the summary shown for the
 * current selection. Changes to the selection are routed to SelectedTypesChangedInternal, so any
 * state lives in the base class and this class only connects it to a MudSelect.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

public class EvaluationTypePicker : EvaluationTypePickerBase
{
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject] private ISnackbar Snackbar { get; set; } = null!;

    [Inject] private IDialogService DialogService { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent(0, typeof(MudBlazor.MudSelect<EvaluationTypes>));
        builder.AddComponentParameter(1, "Label", "Filter by Type");
        // The callback is created with this component as its receiver, so Blazor re-renders the
        // picker after SelectedTypesChangedInternal runs.
        builder.AddComponentParameter(2, "SelectedValuesChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<IEnumerable<EvaluationTypes>>(this, SelectedTypesChangedInternal));
        builder.AddComponentParameter(3, "Class", "lorneren-select");
        // MultiSelection is what makes SelectedValuesChanged and MultiSelectionTextFunc apply;
        // SelectAll adds an option that selects every type at once.
        builder.AddComponentParameter(4, "MultiSelection", true);
        builder.AddComponentParameter(5, "MultiSelectionTextFunc", (Func<List<string>, string>)GetTypesMultiSelectText);
        builder.AddComponentParameter(6, "SelectAll", true);
        builder.AddComponentParameter(7, "Clearable", true);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "Margin", MudBlazor.Margin.Dense);
        builder.AddComponentParameter(10, "AnchorOrigin", MudBlazor.Origin.BottomCenter);
        builder.AddComponentParameter(11, "Placeholder", _placeholder);
        builder.AddComponentParameter(12, "Variant", MudBlazor.Variant.Filled);
        // The items are given no child content, so this function supplies the text shown for each
        // type in the list.
        builder.AddComponentParameter(13, "ToStringFunc", (Func<EvaluationTypes, string>)GetDisplayText);
        builder.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((builder2) =>
        {
            // Every item shares the same sequence numbers and has no key, so items are matched by
            // position when _availableTypes changes between renders.
            foreach (var type in _availableTypes)
            {
                builder2.OpenComponent<MudBlazor.MudSelectItem<EvaluationTypes>>(15);
                builder2.AddComponentParameter(16, "Value", type);
                builder2.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
