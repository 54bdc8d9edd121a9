/*
 * Renders a clickable dashboard tile for one business unit: an outlined square paper that wraps a
 * card holding the supplied image and the unit's name as a centred heading. When the tile is
 * enabled, a click records the unit in the Fluxor store and then moves to the dashboard route. A
 * tile counts as enabled only when the Disabled parameter is false and the unit itself reports
 * IsEnabled. Otherwise the tile gets a disabled CSS class and clicks are ignored.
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
using Lorneren.DealerEval.Web.Corporate.Client.State;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public class BusinessUnitTile : ComponentBase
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
    /// Defaults to Powersports when the parent passes no unit, so the heading, the enabled flag and
    /// the dispatched action all come from that value.
    /// </summary>
    [Parameter] public BusinessUnits BusinessUnit { get; set; } = BusinessUnits.Powersports;
    [Parameter] public string ImageUrl { get; set; }
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Both conditions must hold. For example, Disabled = false with a unit whose IsEnabled is
    /// false still yields false, which both styles the tile as disabled and makes OnClick return
    /// early.
    /// </summary>
    private bool _isEnabled => !Disabled && BusinessUnit.IsEnabled;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        // The handler is attached even to disabled tiles; the guard inside OnClick is what makes
        // those clicks do nothing.
        builder.AddComponentParameter(1, "onclick", new Action(OnClick));
        // Yields "d-flex flex-1 dashboard-tile disabled" when not enabled and "d-flex flex-1
        // dashboard-tile " when enabled, so the disabled look depends entirely on that last class.
        builder.AddComponentParameter(2, "Class", "d-flex flex-1 dashboard-tile " + (!_isEnabled ? "disabled" : ""));
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddComponentParameter(4, "Outlined", true);
        builder.AddComponentParameter(5, "Square", true);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudCard>(7);
            paper.AddComponentParameter(8, "Style", "width: 100%;");
            paper.AddComponentParameter(9, "Elevation", 0);
            paper.AddComponentParameter(10, "Square", true);
            paper.AddAttribute(11, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardMedia>(12);
                card.AddComponentParameter(13, "Image", ImageUrl);
                // Fixes the image area at 250 so tiles with different images keep the same media
                // height.
                card.AddComponentParameter(14, "Height", 250);
                card.CloseComponent();
                card.AddMarkupContent(15, "\r\n        ");
                card.OpenComponent<MudCardContent>(16);
                card.AddAttribute(17, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(18, "div");
                    content.AddAttribute(19, "class", "d-flex align-items-center justify-content-center py-4");
                    content.OpenComponent<MudText>(20);
                    content.AddComponentParameter(21, "Typo", Typo.h6);
                    content.AddComponentParameter(22, "Class", "dashboard-tile-title");
                    content.AddAttribute(23, "ChildContent", (RenderFragment)(title =>
                    {
                        // The heading text is the unit's Name, so it follows the BusinessUnit
                        // parameter on each re-render.
                        title.AddContent(24, BusinessUnit.Name);
                    }));
                    content.CloseComponent();
                    content.CloseElement();
                }));
                card.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void OnClick()
    {
        // Returning here leaves both the store and the current page untouched for a disabled tile.
        if (!_isEnabled)
            return;
            
        // The store is told about the unit before navigation starts, so the dashboard route is
        // requested after the selection has been dispatched.
        Dispatcher.Dispatch(new AppStateActions.SetBusinessUnit(BusinessUnit));
        NavigationManager.NavigateTo("/dashboard");
    }
}
