/*
 * Builds the district picker's markup in code. A CustomReportParameterPanel titled "District"
 * holds a checkbox group of DistrictViewModel. The group is laid out as one responsive grid cell
 * with a scrolling paper that shows a "DSMs" heading over the Sales districts and a "DBMs" heading
 * over the DBM districts. The base class supplies the data: the _availableSalesDistricts and
 * _availableDbmDistricts lists, the panel summary from GetDistrictsMultiSelectText, the item
 * labels from GetModelDisplay, and SelectedDistrictsChangedInternal, which receives every change
 * to the checked set. The injected services are declared here, but the render code shown does not
 * use them.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Features.Districts.Models;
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
    public partial class CustomReportDistrictByTypePicker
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

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CustomReportParameterPanel>(0);
            builder.AddComponentParameter(1, "Name", "District");
            // The panel header is computed by a delegate when the panel asks for it, so it follows
            // the current selection without this component passing in a new string.
            builder.AddComponentParameter(2, "SelectedValuesDisplayText", (Func<string>)GetDistrictsMultiSelectText);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                panelBuilder.OpenComponent<CheckboxGroup<DistrictViewModel>>(4);
                panelBuilder.AddComponentParameter(5, "DisplayTextFunc", (Func<DistrictViewModel, string>)GetModelDisplay);
                // The identity string joins Id and Type, so a district with the same Id listed
                // under both DSMs and DBMs yields two distinct strings, for example "7Sales" and
                // "7DBM", and checking one does not check the other.
                panelBuilder.AddComponentParameter(6, "CompareStringFunc", (Func<DistrictViewModel, string>)(value => $"{value.Id}{value.Type}"));
                panelBuilder.AddComponentParameter(7, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IEnumerable<DistrictViewModel>>(this, SelectedDistrictsChangedInternal));
                panelBuilder.AddComponentParameter(8, "SelectAllText", "All Districts");
                panelBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(groupBuilder =>
                {
                    groupBuilder.OpenComponent<MudGrid>(10);
                    groupBuilder.AddComponentParameter(11, "Spacing", 0);
                    groupBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(gridBuilder =>
                    {
                        gridBuilder.OpenComponent<MudItem>(13);
                        // Responsive widths on MudBlazor's 12-column grid: full width on
                        // extra-small screens, half width from md, and a third from lg.
                        gridBuilder.AddComponentParameter(14, "xs", 12);
                        gridBuilder.AddComponentParameter(15, "md", 6);
                        gridBuilder.AddComponentParameter(16, "lg", 4);
                        gridBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudPaper>(18);
                            itemBuilder.AddComponentParameter(19, "Elevation", 0);
                            // The height cap together with overflow-y-auto keeps a long district
                            // list scrolling inside the paper instead of stretching the panel.
                            itemBuilder.AddComponentParameter(20, "MaxHeight", "300px");
                            itemBuilder.AddComponentParameter(21, "Class", "overflow-y-auto");
                            itemBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(paperBuilder =>
                            {
                                paperBuilder.OpenComponent<MudText>(23);
                                paperBuilder.AddComponentParameter(24, "Class", "mud-list-item");
                                paperBuilder.AddComponentParameter(25, "Style", "padding:10px;font-weight:bold");
                                paperBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    textBuilder.AddContent(27, "DSMs");
                                }));
                                paperBuilder.CloseComponent();
                                // DSM districts are rendered first, under their heading, and all
                                // of them share the one checkbox group, so "All Districts" covers
                                // both types.
                                foreach (var item in _availableSalesDistricts)
                                {
                                    paperBuilder.OpenComponent<CheckboxGroupItem<DistrictViewModel>>(28);
                                    // Keying by the view model lets Blazor keep each checkbox
                                    // bound to its district when the list is reordered or
                                    // refreshed.
                                    paperBuilder.SetKey(item);
                                    paperBuilder.AddComponentParameter(30, "Value", item);
                                    paperBuilder.CloseComponent();
                                }
                                paperBuilder.OpenComponent<MudText>(31);
                                paperBuilder.AddComponentParameter(32, "Class", "mud-list-item");
                                paperBuilder.AddComponentParameter(33, "Style", "padding:10px;font-weight:bold");
                                paperBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    textBuilder.AddContent(35, "DBMs");
                                }));
                                paperBuilder.CloseComponent();
                                // The DBM districts follow in the same paper and use the same
                                // pattern with their own fixed sequence numbers.
                                foreach (var item in _availableDbmDistricts)
                                {
                                    paperBuilder.OpenComponent<CheckboxGroupItem<DistrictViewModel>>(36);
                                    paperBuilder.SetKey(item);
                                    paperBuilder.AddComponentParameter(38, "Value", item);
                                    paperBuilder.CloseComponent();
                                }
                            }));
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }));
                    groupBuilder.CloseComponent();
                }));
                panelBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
