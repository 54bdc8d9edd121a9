/*
 * Renders a multi-select dropdown of districts in two groups, one under a "DSMs" heading and one
 * under "DBMs", with select-all and clear controls. The headings are bold plain text, not
 * selectable items, and they are drawn only while the list is open. The OnOpen and OnClose
 * callbacks flip _hideStatusPickerHeaders, and the child content checks that flag. Selection
 * changes go to SelectedDistrictsChangedInternal, and ForceUpdateMudSelectItems lets a caller push
 * SelectedDistricts back into the rendered select.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;
using System.Text.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public class DistrictByTypePicker : DistrictByTypePickerBase
{
    [Inject] TimeProvider TimeProvider { get; set; }
    [Inject] NavigationManager NavigationManager { get; set; }
    [Inject] ISnackbar Snackbar { get; set; } = null!;
    [Inject] IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] IDispatcher Dispatcher { get; set; } = null!;
    [Inject] IDialogService DialogService { get; set; } = null!;
    [Inject] HttpClient HttpClient { get; set; }
    [Inject] AuthenticationStateProvider AuthState { get; set; } = null!;

    /// <summary>
    /// Starts as a standalone instance so the field is never null. The reference capture replaces
    /// it with the live select once rendered; before that, writes to it reach an object that is not
    /// on screen.
    /// </summary>
    MudSelect<DistrictViewModel> _mudSelect = new MudSelect<DistrictViewModel>()!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<DistrictViewModel>>(0);
        builder.AddComponentParameter(1, "Label", "Filter By District");
        // Each change to the chosen set, including select-all and clear, arrives here as the full
        // current collection rather than the single toggled district.
        builder.AddComponentParameter(2, "SelectedValuesChanged",
            EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, new Func<IEnumerable<DistrictViewModel>, Task>(SelectedDistrictsChangedInternal)));
        // Receives the chosen values as strings and returns the summary text shown in the closed
        // input when several districts are picked.
        builder.AddComponentParameter(3, "MultiSelectionTextFunc", new Func<List<string>, string>(GetDistrictsMultiSelectText));
        builder.AddComponentParameter(4, "Class", "lorneren-select");
        builder.AddComponentParameter(5, "MultiSelection", true);
        builder.AddComponentParameter(6, "SelectAll", true);
        builder.AddComponentParameter(7, "Clearable", true);
        builder.AddComponentParameter(8, "Dense", true);
        builder.AddComponentParameter(9, "Margin", Margin.Dense);
        builder.AddComponentParameter(10, "AnchorOrigin", Origin.BottomCenter);
        builder.AddComponentParameter(11, "Placeholder", _placeholder);
        builder.AddComponentParameter(12, "Variant", Variant.Filled);
        // Caps the height of the open list so that long district lists scroll within it.
        builder.AddComponentParameter(13, "MaxHeight", 500);
        // Opening clears the flag so the group headings render; closing sets it again so they drop
        // out of the child content.
        builder.AddComponentParameter(14, "OnOpen", EventCallback.Factory.Create(this, () => { _hideStatusPickerHeaders = false; }));
        builder.AddComponentParameter(15, "OnClose", EventCallback.Factory.Create(this, () => { _hideStatusPickerHeaders = true; }));
        // ModelConverter is the select's value converter, and GetModelDisplay supplies the text
        // shown for each chosen district.
        builder.AddComponentParameter(16, "Converter", ModelConverter);
        builder.AddComponentParameter(17, "ToStringFunc", new Func<DistrictViewModel, string>(GetModelDisplay));
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(items =>
        {
            // While the list is closed, this check leaves only the district items in the child
            // content.
            if (!_hideStatusPickerHeaders)
            {
                items.OpenComponent<MudText>(19);
                items.AddComponentParameter(20, "Class", "mud-list-item");
                items.AddComponentParameter(21, "Style", "padding:10px;font-weight:bold");
                items.AddAttribute(22, "ChildContent", (RenderFragment)(header => header.AddContent(23, "DSMs")));
                items.CloseComponent();
            }

            // Sales districts come first under the DSMs heading. The DBM loop below builds the
            // same item shape but uses its own sequence numbers, so the renderer's diff keeps the
            // two groups apart.
            foreach (var district in _availableSalesDistricts)
            {
                items.OpenComponent<MudSelectItem<DistrictViewModel>>(24);
                // Each pass of the loop reuses sequence number 24, so keying by the district
                // object is what lets the diff match each item to its model across renders.
                items.SetKey(district);
                items.AddComponentParameter(25, "Value", district);
                items.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
                {
                    // Zone name and district name are emitted as two adjacent text nodes with
                    // nothing between them.
                    item.AddContent(27, district.ZoneName);
                    item.AddContent(28, district.Name);
                }));
                items.CloseComponent();
            }

            if (!_hideStatusPickerHeaders)
            {
                items.OpenComponent<MudText>(30);
                items.AddComponentParameter(31, "Class", "mud-list-item");
                items.AddComponentParameter(32, "Style", "padding:10px;font-weight:bold");
                items.AddAttribute(33, "ChildContent", (RenderFragment)(header => header.AddContent(34, "DBMs")));
                items.CloseComponent();
            }

            foreach (var district in _availableDbmDistricts)
            {
                items.OpenComponent<MudSelectItem<DistrictViewModel>>(35);
                // Keyed the same way as the sales items, for the same reason: sequence number 35
                // repeats on every pass.
                items.SetKey(district);
                items.AddComponentParameter(36, "Value", district);
                items.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
                {
                    item.AddContent(38, district.ZoneName);
                    item.AddContent(39, district.Name);
                }));
                items.CloseComponent();
            }
        }));
        // Swaps the placeholder in _mudSelect for the live select instance created by this render.
        builder.AddComponentReferenceCapture(41, value => _mudSelect = (MudSelect<DistrictViewModel>)value);
        builder.CloseComponent();
    }

    public void ForceUpdateMudSelectItems()
    {
        // Writes the current SelectedDistricts straight onto the live select, then re-renders this
        // component so that a selection changed outside the dropdown shows in its items.
        _mudSelect.SelectedValues = SelectedDistricts;
        StateHasChanged();
    }
}
