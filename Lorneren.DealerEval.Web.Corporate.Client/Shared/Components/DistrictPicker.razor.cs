/*
 * Renders a single-group multi-select of districts with select-all and clear controls. It adds one
 * item per entry in _availableDistricts, labelled by zone name followed by district name. Changes
 * to the chosen set go to SelectedDistrictsChangedInternal, and GetModelName supplies the text
 * shown for chosen districts. ForceUpdateMudSelectItems copies SelectedDistricts onto the captured
 * select instance.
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

public class DistrictPicker : DistrictPickerBase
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
    /// Holds a standalone instance, so the field is never null, until the first render's reference
    /// capture swaps in the live select. Writes made before then land on an object that is not
    /// displayed.
    /// </summary>
    MudSelect<DistrictViewModel> _mudSelect = new MudSelect<DistrictViewModel>()!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<DistrictViewModel>>(0);
        builder.AddComponentParameter(1, "Label", "Filter By District");
        // Called with the whole selection after each change, including select-all and clear.
        builder.AddComponentParameter(2, "SelectedValuesChanged",
            EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, new Func<IEnumerable<DistrictViewModel>, Task>(SelectedDistrictsChangedInternal)));
        // Builds the summary text shown when several districts are chosen, from the chosen values
        // passed as strings.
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
        builder.AddComponentParameter(13, "ToStringFunc", new Func<DistrictViewModel, string>(GetModelName));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(items =>
        {
            foreach (var district in _availableDistricts)
            {
                items.OpenComponent<MudSelectItem<DistrictViewModel>>(15);
                // All items share sequence number 15, so the key keeps each item tied to its
                // district across renders.
                items.SetKey(district);
                items.AddComponentParameter(16, "Value", district);
                items.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
                {
                    // The two names are joined with no separator: zone "N" and district "12"
                    // render as "N12".
                    item.AddContent(18, district.ZoneName + district.Name);
                }));
                items.CloseComponent();
            }
        }));
        builder.AddComponentReferenceCapture(20, value => _mudSelect = (MudSelect<DistrictViewModel>)value);
        builder.CloseComponent();
    }

    public void ForceUpdateMudSelectItems()
    {
        // Only sets the live select's SelectedValues. Unlike the by-type picker, it does not call
        // StateHasChanged, so any re-render has to come from the caller or from the select itself.
        _mudSelect.SelectedValues = SelectedDistricts;
    }
}
