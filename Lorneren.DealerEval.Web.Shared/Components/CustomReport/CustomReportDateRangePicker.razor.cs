/*
 * Renders the custom-report date range filter as a collapsible panel. The panel holds a radio list
 * of preset ranges and a date range picker inside a div that is hidden while
 * _customDateRangePickerHidden is true. The options, the selection, SelectedValue and both change
 * handlers are inherited from DateRangeFilterBase. A radio click or a picked range is therefore
 * handed to the base class, and the panel header text is recomputed from SelectedValue. The
 * element reference and IsExpanded are passed back to the parent through their Changed callbacks.
 */
using Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport;

public class CustomReportDateRangePicker : DateRangeFilterBase
{
    private ElementReference _ref;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A new reference from MudElement is stored in _ref first. RefChangedInternal then copies
        // it to the public Ref and notifies the parent.
        builder.OpenComponent<MudElement>(0);
        builder.AddComponentParameter(1, "Ref", (ElementReference?)_ref);
        builder.AddComponentParameter(2, "RefChanged", EventCallback.Factory.Create<ElementReference>(this, async value =>
        {
            _ref = value;
            await RefChangedInternal();
        }));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(elementBuilder =>
        {
            elementBuilder.OpenComponent<CustomReportParameterPanel>(4);
            elementBuilder.AddComponentParameter(5, "Name", "Date Range");
            elementBuilder.AddComponentParameter(6, "SelectedValuesDisplayText", new Func<string>(DateRangeDisplayText));
            elementBuilder.AddComponentParameter(7, "IsInitiallyExpanded", true);
            elementBuilder.AddComponentParameter(8, "IsExpanded", IsExpanded);
            elementBuilder.AddComponentParameter(9, "IsExpandedChanged", EventCallback.Factory.Create<bool>(this, IsExpandedChangedInternal));
            elementBuilder.AddComponentParameter(10, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.OpenComponent<MudItem>(11);
                panelBuilder.AddComponentParameter(12, "xs", 12);
                panelBuilder.AddComponentParameter(13, "md", 5);
                panelBuilder.AddComponentParameter(14, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudRadioGroup<DateRangeOption>>(15);
                    itemBuilder.AddComponentParameter(16, "Required", true);
                    itemBuilder.AddComponentParameter(17, "Value", _selectedDateRangeOption);
                    itemBuilder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<DateRangeOption>(this, DateRangeChangedAsync));
                    itemBuilder.AddComponentParameter(19, "ChildContent", (RenderFragment)(groupBuilder =>
                    {
                        // Sequence numbers 20 to 27 repeat for every option, so each option's
                        // frames are matched by position when the list re-renders.
                        foreach (var option in _dateRangeOptions)
                        {
                            groupBuilder.OpenComponent<MudItem>(20);
                            groupBuilder.AddComponentParameter(21, "ChildContent", (RenderFragment)(optionBuilder =>
                            {
                                optionBuilder.OpenComponent<MudRadio<DateRangeOption>>(22);
                                optionBuilder.AddComponentParameter(23, "Color", Color.Primary);
                                optionBuilder.AddComponentParameter(24, "Dense", true);
                                optionBuilder.AddComponentParameter(25, "Value", option);
                                optionBuilder.AddComponentParameter(26, "ChildContent", (RenderFragment)(radioBuilder =>
                                {
                                    radioBuilder.AddContent(27, option.Name);
                                }));
                                optionBuilder.CloseComponent();
                            }));
                            groupBuilder.CloseComponent();
                        }
                    }));
                    itemBuilder.CloseComponent();

                    // Blazor writes the boolean hidden attribute only when the flag is true, so
                    // the picker stays rendered and keeps its state while hidden. The flag is
                    // inherited and is not set in this class.
                    itemBuilder.OpenElement(29, "div");
                    itemBuilder.AddAttribute(30, "hidden", _customDateRangePickerHidden);
                    itemBuilder.OpenComponent<MudDateRangePicker>(31);
                    // Custom ranges go to CustomDateRangeChangedAsync, separate from the
                    // DateRangeChangedAsync path used by the preset radios.
                    itemBuilder.AddComponentParameter(32, "Validation", new Func<DateTime?, bool>(ValidateDateRange));
                    itemBuilder.AddComponentParameter(33, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, CustomDateRangeChangedAsync));
                    itemBuilder.CloseComponent();
                    itemBuilder.CloseElement();
                }));
                panelBuilder.CloseComponent();
            }));
            elementBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    [Parameter]
    public bool IsExpanded { get; set; } = true;

    [Parameter]
    public EventCallback<bool> IsExpandedChanged { get; set; }

    /// <summary>
    /// Stores the value before notifying, so the panel keeps the toggled state even when the parent
    /// does not bind IsExpanded.
    /// </summary>
    private Task IsExpandedChangedInternal(bool isExpanded)
    {
        IsExpanded = isExpanded;
        return IsExpandedChanged.InvokeAsync(IsExpanded);
    }

    /// <summary>
    /// Gets or sets reference to the DateRangeFilter
    /// </summary>
    [Parameter]
    public ElementReference Ref { get; set; }

    /// <summary>
    /// Notifies when the Ref reference has changed
    /// </summary>
    [Parameter]
    public EventCallback<ElementReference> RefChanged { get; set; }

    /// <summary>
    /// Copying _ref into Ref before invoking RefChanged means a parent that reads Ref during the
    /// callback sees the new element.
    /// </summary>
    private Task RefChangedInternal()
    {
        Ref = _ref;
        return RefChanged.InvokeAsync(Ref);
    }

    /// <summary>
    /// A null SelectedValue, or one with neither end set, gives an empty header. Otherwise each end
    /// is formatted as MM/dd/yyyy and a missing end shows as "-", so a range with only a start
    /// reads "&lt;start&gt; to -". In this custom format, "/" becomes the current culture's date
    /// separator.
    /// </summary>
    private string DateRangeDisplayText()
    {
        if ((SelectedValue == null) || (SelectedValue.Start is null && SelectedValue.End is null))
        {
            return string.Empty;
        }

        var dateRangeAsString = $"{SelectedValue.Start?.ToString("MM/dd/yyyy") ?? "-"} to {SelectedValue.End?.ToString("MM/dd/yyyy") ?? "-"}";
        return dateRangeAsString;
    }

    /// <summary>
    /// The argument is ignored. The picker counts as valid only when SelectedValue exists with both
    /// Start and End, so a null or half-open range fails.
    /// </summary>
    private bool ValidateDateRange(DateTime? e)
    {
        if (SelectedValue != null)
        {
            return SelectedValue.Start != null && SelectedValue.End != null;
        }
            
        return false;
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
