/*
 * Shows a page title beside a drop-down of business units and keeps the chosen unit in step with
 * the Fluxor store and the parent component. On initialization it reads the current unit from the
 * store, reads the allowed unit names from the user's claims, and reports the store's unit to the
 * parent. When the user picks a unit in the select, it dispatches SetBusinessUnit and then reports
 * again. The select works on the integer Value of the BusinessUnits smart enum and offers only
 * units that are enabled and allowed.
 */
using Fluxor.Blazor.Web.Components;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.Linq;
using System.Collections.Generic;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Fluxor;
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Application.Common.Extensions;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

#pragma warning disable CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable. ONLY WARNED b/c MAUI doesn't implement nullable reference types

public class BusinessUnitPageTitle : FluxorComponent
{
    [Inject]
    private TimeProvider TimeProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; }

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; }

    [Parameter]
    public string Title { get; set; }
    [Parameter]
    public string Description { get; set; }
    /// <summary>
    /// Defaults to Powersports, but OnInitializedAsync overwrites it with the store's unit, so any
    /// value passed in by the parent holds only until initialization finishes.
    /// </summary>
    [Parameter]
    public BusinessUnits SelectedBusinessUnit { get; set; } = BusinessUnits.Powersports;
    [Parameter]
    public EventCallback<BusinessUnits> SelectedBusinessUnitChanged { get; set; }


    [Inject]
    private IState<AppState> State { get; set; }

    /// <summary>
    /// Recomputed on every render from the current allowed list, matching units by exact name. An
    /// empty allowed list yields no options.
    /// </summary>
    private IList<BusinessUnits> _visibleBusinessUnits() =>
        BusinessUnits.List.Where(x => x.IsEnabled && _allowedBusinessUnits.Contains(x.Name))
            .ToList();

    private IList<string> _allowedBusinessUnits = new List<string>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-start");
        builder.OpenComponent<AppPageTitle>(2);
        // The colon is appended here, so a null Title still renders as ":".
        builder.AddComponentParameter(3, "Title", Title + ":");
        builder.AddComponentParameter(4, "Description", Description);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\r\n    \r\n    ");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "pl-3");
        builder.OpenComponent<MudSelect<int>>(8);
        // The select is bound to the int copy of the unit, not the enum, because MudSelect is
        // instantiated with int items.
        builder.AddComponentParameter(9, "Value", _selectedBusinessUnit);
        builder.AddComponentParameter(10, "Class", "business-unit");
        builder.AddComponentParameter(11, "PopoverClass", "business-unit-popover");
        builder.AddComponentParameter(12, "FullWidth", true);
        builder.AddComponentParameter(13, "AnchorOrigin", Origin.BottomLeft);
        builder.AddComponentParameter(14, "TransformOrigin", Origin.TopLeft);
        builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<int>(this, OnValueChanged));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var item in _visibleBusinessUnits())
            {
                options.OpenComponent<MudSelectItem<int>>(17);
                options.AddComponentParameter(18, "Value", item.Value);
                options.AddAttribute(19, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(20, item.Name);
                }));
                options.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Awaiting the auth state yields before the fields below are set. The first render
        // therefore shows the Powersports default with an empty option list, and the component
        // renders again when this method completes.
        var authState = await AuthState.GetAuthenticationStateAsync();
        SelectedBusinessUnit = State.Value.BusinessUnit;
        _selectedBusinessUnit = SelectedBusinessUnit.Value;

        _allowedBusinessUnits = authState.User.GetBusinessUnits();

        // Reported even though the user picked nothing, so a parent bound to SelectedBusinessUnit
        // receives the store's unit on load.
        await SelectedBusinessUnitChanged.InvokeAsync(SelectedBusinessUnit);
    }

    private int _selectedBusinessUnit = BusinessUnits.Powersports.Value;

    private async Task OnValueChanged(int value)
    {
        _selectedBusinessUnit = value;
        // FromValue maps the int back to the enum; the value comes from one of the rendered
        // options, and each option is built from an existing unit's Value.
        SelectedBusinessUnit = BusinessUnits.FromValue(value);

        // The store is updated before the parent is told, so a parent that reads AppState in its
        // handler already sees the new unit.
        Dispatcher.Dispatch(new AppStateActions.SetBusinessUnit(SelectedBusinessUnit));
        await SelectedBusinessUnitChanged.InvokeAsync(SelectedBusinessUnit);
    }
}
#pragma warning restore CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable.
