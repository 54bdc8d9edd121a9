/*
 * Renders a multi-select dropdown over EvaluationStatuses values with select-all and clear
 * controls, listing one item per entry in _availableStatuses. Each change to the chosen statuses
 * goes to SelectedStatusesChangedInternal. GetStatusesMultiSelectText builds the summary shown
 * when several statuses are chosen.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Fluxor;
using MudBlazor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using static Lorneren.DealerEval.Web.Corporate.Client.State.AppState;
using Lorneren.DealerEval.Web.Shared.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public class EvaluationStatusPicker : EvaluationStatusPickerBase
{
    [Inject] TimeProvider TimeProvider { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] ISnackbar Snackbar { get; set; } = null!;
    [Inject] IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] IDispatcher Dispatcher { get; set; } = null!;
    [Inject] IDialogService DialogService { get; set; } = null!;
    [Inject] HttpClient HttpClient { get; set; }
    [Inject] AuthenticationStateProvider AuthState { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<EvaluationStatuses>>(0);
        builder.AddComponentParameter(1, "Label", "Filter by Status");
        // Receives the full set of chosen statuses after each change rather than only the value
        // that was toggled.
        builder.AddComponentParameter(2, "SelectedValuesChanged",
            EventCallback.Factory.Create<IEnumerable<EvaluationStatuses>>(this, new Func<IEnumerable<EvaluationStatuses>, Task>(SelectedStatusesChangedInternal)));
        builder.AddComponentParameter(3, "Class", "lorneren-select");
        builder.AddComponentParameter(4, "MultiSelection", true);
        builder.AddComponentParameter(5, "MultiSelectionTextFunc", new Func<List<string>, string>(GetStatusesMultiSelectText));
        builder.AddComponentParameter(6, "SelectAll", true);
        builder.AddComponentParameter(7, "Clearable", true);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "Margin", Margin.Dense);
        builder.AddComponentParameter(10, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(11, "Placeholder", _placeholder);
        builder.AddComponentParameter(12, "Variant", Variant.Filled);
        // The items below have no child content, so this function supplies both the text in the
        // input and each item's label in the list.
        builder.AddComponentParameter(13, "ToStringFunc", new Func<EvaluationStatuses, string>(GetDisplayText));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(items =>
        {
            foreach (var status in _availableStatuses)
            {
                items.OpenComponent<MudSelectItem<EvaluationStatuses>>(15);
                // Items carry only their enum value and set no key, so the diff matches them by
                // their position in _availableStatuses.
                items.AddComponentParameter(16, "Value", status);
                items.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
