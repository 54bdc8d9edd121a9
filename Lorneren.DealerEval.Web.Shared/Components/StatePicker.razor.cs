/*
 * Renders a filled, dense multi-select dropdown of US states and territories built from
 * _availableStates, with select-all and clear options. StatePickerBase provides the options, each
 * item's text via GetDisplayText, the placeholder, and SelectedStatesChangedInternal, which
 * receives every change to the selection. The text shown for several chosen states comes from
 * GetMultiSelectText.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;
/// <summary>
/// The state picker is a DropDown that provides the user a capbility to pick zero or more states
/// </summary>
public class StatePicker : StatePickerBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<USStateOrTerritory>>(0);
        builder.AddComponentParameter(1, "Label", "Filter by State");
        // Only changes are bound here; no SelectedValues is passed in, so the dropdown keeps its
        // own selection between renders.
        builder.AddComponentParameter(2, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<USStateOrTerritory>>(this, SelectedStatesChangedInternal));
        builder.AddComponentParameter(3, "Class", "lorneren-select");
        builder.AddComponentParameter(4, "MultiSelection", true);
        builder.AddComponentParameter(5, "MultiSelectionTextFunc", new Func<List<string>, string>(GetMultiSelectText));
        builder.AddComponentParameter(6, "SelectAll", true);
        builder.AddComponentParameter(7, "Clearable", true);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "Margin", Margin.Dense);
        builder.AddComponentParameter(10, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(11, "Placeholder", _placeholder);
        builder.AddComponentParameter(12, "Variant", Variant.Filled);
        // ToStringFunc gives MudSelect the label for each state value.
        builder.AddComponentParameter(13, "ToStringFunc", new Func<USStateOrTerritory, string>(GetDisplayText));
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            // Items are emitted in the order of _availableStates, each reusing sequence numbers 15
            // and 16.
            foreach (var state in _availableStates)
            {
                selectBuilder.OpenComponent<MudSelectItem<USStateOrTerritory>>(15);
                selectBuilder.AddComponentParameter(16, "Value", state);
                selectBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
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
