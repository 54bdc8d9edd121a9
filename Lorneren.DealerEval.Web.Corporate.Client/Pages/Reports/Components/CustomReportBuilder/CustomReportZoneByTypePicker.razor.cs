/*
 * Renders the zone picker as a CustomReportParameterPanel titled "Zone" holding a single checkbox
 * group of ZoneByType. The same _availableZones list is rendered twice: once under a "DSMs"
 * heading, with each zone paired with ManagerType.Sales, and once under "DBMs", paired with
 * ManagerType.DBM. The base class supplies the summary through GetZonesMultiSelectText, the item
 * labels through GetModelName, and SelectedZonesChangedInternal, which receives the checked set.
 * The injected services are declared here, but the render code shown does not use them.
 */
using Fluxor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder 
{
    public partial class CustomReportZoneByTypePicker
    {
        [Inject]
        private TimeProvider TimeProvider { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        [Inject]
        private IDispatcher Dispatcher { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// Fixed sequence numbers let Blazor's diff line up frames between renders. Each loop
        /// reuses a single number for all of its checkbox items.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomReportParameterPanel>(0);
            builder.AddComponentParameter(1, "Name", "Zone");
            // The header text is pulled from the base on demand, so it reflects the current set of
            // selected zones.
            builder.AddComponentParameter(2, "SelectedValuesDisplayText", (Func<string>)GetZonesMultiSelectText);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.OpenComponent<CheckboxGroup<ZoneByType>>(4);
                panelBuilder.AddComponentParameter(5, "DisplayTextFunc", (Func<ZoneByType, string>)GetModelName);
                // Identity is the zone Id joined to the manager type, so zone 3 yields "3Sales"
                // and "3DBM". This keeps the two checkboxes for one zone independent of each
                // other.
                panelBuilder.AddComponentParameter(6, "CompareStringFunc", (Func<ZoneByType, string>)(z => $"{z.Zone.Id}{z.Type}"));
                panelBuilder.AddComponentParameter(7, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IEnumerable<ZoneByType>>(this, SelectedZonesChangedInternal));
                // One select-all control spans both sections, because the DSM and DBM checkboxes
                // all sit in this one group.
                panelBuilder.AddComponentParameter(8, "SelectAllText", "All Zones");
                panelBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<MudText>(10);
                    groupBuilder.AddComponentParameter(11, "Class", "mud-list-item");
                    groupBuilder.AddComponentParameter(12, "Style", "padding:10px;font-weight:bold");
                    groupBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(14, "DSMs");
                    }));
                    groupBuilder.CloseComponent();
                    // A new ZoneByType is created for each zone on every render. The checkbox's
                    // value therefore comes from this zone-and-type pair, not from a stored list
                    // of pairs.
                    foreach (var zone in _availableZones)
                    {
                        groupBuilder.OpenComponent<CheckboxGroupItem<ZoneByType>>(15);
                        groupBuilder.AddComponentParameter(16, "Value", new ZoneByType(zone, ManagerType.Sales));
                        groupBuilder.CloseComponent();
                    }
                    groupBuilder.OpenComponent<MudText>(17);
                    groupBuilder.AddComponentParameter(18, "Class", "mud-list-item");
                    groupBuilder.AddComponentParameter(19, "Style", "padding:10px;font-weight:bold");
                    groupBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddContent(21, "DBMs");
                    }));
                    groupBuilder.CloseComponent();
                    // The same zones are repeated for DBM. With N available zones, the group holds
                    // 2N checkboxes in total.
                    foreach (var zone in _availableZones)
                    {
                        groupBuilder.OpenComponent<CheckboxGroupItem<ZoneByType>>(22);
                        groupBuilder.AddComponentParameter(23, "Value", new ZoneByType(zone, ManagerType.DBM));
                        groupBuilder.CloseComponent();
                    }
                }));
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
