/*
 * Renders a required severity dropdown and reports the chosen severity to the parent as its
 * integer value, which lets a parent two-way bind through SelectedSeverityId and
 * SelectedSeverityIdChanged. On initialization the incoming id is looked up among the severities
 * and, when it matches, placed in the select's selected values. After that, the select keeps that
 * collection current itself, while each single-value change is forwarded to the parent through the
 * callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Fluxor;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Ardalis.SmartEnum;
using System.Collections;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Notifications.Components;

public class NotificationSeverityPicker : ComponentBase
{
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }

    [Parameter]
    public int SelectedSeverityId { get; set; }

    [Parameter]
    public EventCallback<int> SelectedSeverityIdChanged { get; set; }

    /// <summary>
    /// Starts as a List because OnInitialized casts it to add the initial severity; later the
    /// SelectedValuesChanged callback replaces it with whatever collection the select hands back.
    /// </summary>
    private IEnumerable<NotificationSeverities> _selectedSeverities = new List<NotificationSeverities>();

    /// <summary>
    /// Sequence numbers are literal constants so render diffing can match frames between renders;
    /// the item loop reuses 11 to 14 for every severity.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 6);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<MudSelect<NotificationSeverities>>(3);
            selectBuilder.AddComponentParameter(4, "Variant", Variant.Filled);
            selectBuilder.AddComponentParameter(5, "Label", "Select Severity");
            selectBuilder.AddComponentParameter(6, "Required", true);
            selectBuilder.AddComponentParameter(7, "ValueChanged",
                EventCallback.Factory.Create<NotificationSeverities>(this, ValueChanged));
            selectBuilder.AddComponentParameter(8, "SelectedValues", _selectedSeverities);
            selectBuilder.AddComponentParameter(9, "SelectedValuesChanged",
                EventCallback.Factory.Create<IEnumerable<NotificationSeverities>>(this, value => _selectedSeverities = value));
            selectBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(itemsBuilder =>
            {
                // Items are ordered by numeric Value rather than declaration order, so severities
                // with values 3, 1, 2 are listed as 1, 2, 3.
                foreach (var severity in NotificationSeverities.List.OrderBy(l => l.Value))
                {
                    itemsBuilder.OpenComponent<MudSelectItem<NotificationSeverities>>(11);
                    itemsBuilder.AddComponentParameter(12, "Value", severity);
                    itemsBuilder.AddComponentParameter(13, "ChildContent",
                        (RenderFragment)(itemBuilder => itemBuilder.AddContent(14, severity.Name)));
                    itemsBuilder.CloseComponent();
                }
            }));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // An id that matches no severity leaves the list empty, so the select starts with nothing
        // chosen.
        if (NotificationSeverities.TryFromValue(SelectedSeverityId, out var severity))
            ((List<NotificationSeverities>)_selectedSeverities).Add(severity);
    }

    /// <summary>
    /// Only the severity's Value crosses to the parent: choosing a severity whose Value is 2
    /// invokes the callback with 2.
    /// </summary>
    private Task ValueChanged(NotificationSeverities value) =>
        SelectedSeverityIdChanged.InvokeAsync(value.Value);
}
