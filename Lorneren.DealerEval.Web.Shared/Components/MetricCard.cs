/*
 * Shows a single integer figure on a raised square card, or a spinner while that figure is still
 * null. Bold styling and colour are worked out once in OnInitialized and stored in
 * InputAttributes, which are spread onto the MudText that prints the number on each render. A hex
 * colour in ColorHex goes into the inline style and takes precedence over the MudBlazor Color,
 * which is passed only when ColorHex is null. Any ChildContent is rendered after the number, and
 * only once Metric has a value.
 */
using System.Collections.Generic;
using System;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Rendering;
namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class MetricCard : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudPaper>(0);
            __builder.AddComponentParameter(1, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(3)));
            __builder.AddComponentParameter(2, "Square", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((global::System.Boolean)(true)));
            // kpiClass sets the flex layout, and the padding and gap classes are appended after it
            // with a separating space.
            __builder.AddComponentParameter(3, "Class", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(kpiClass + " pt-4 pb-4 pr-2 pl-2 gap-2"));
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Null means the value is still loading, while 0 counts as a value and is printed.
                // The early return skips both the MudText and ChildContent, so the card shows only
                // the centred spinner.
                if (!Metric.HasValue)
                {
                    __builder2.OpenComponent<global::MudBlazor.MudGrid>(5);
                    __builder2.AddComponentParameter(6, "Justify", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Justify>((global::MudBlazor.Justify)(global::MudBlazor.Justify.Center)));
                    __builder2.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::MudBlazor.MudItem>(8);
                        __builder3.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::MudBlazor.MudSpacer>(10);
                            __builder4.CloseComponent();
                            __builder4.AddMarkupContent(11, "\r\n                ");
                            __builder4.OpenComponent<global::MudBlazor.MudProgressCircular>(12);
                            __builder4.AddComponentParameter(13, "Indeterminate", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((global::System.Boolean)(true)));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    return;
                }
                __builder2.OpenComponent<global::MudBlazor.MudText>(14);
                __builder2.AddComponentParameter(15, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>((global::MudBlazor.Typo)(global::MudBlazor.Typo.h4)));
                // Each key in InputAttributes is applied by name, so the Style and Color entries
                // reach MudText as if they had been written on it directly.
                __builder2.AddMultipleAttributes(16, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.String, System.Object>>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.String, System.Object>>)(InputAttributes)));
                __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The boxed int? is printed as its digits, so 42 appears as "42".
                    __builder3.AddContent(18, (object)Metric);
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddContent(19, ChildContent);
            }
            ));
            __builder.CloseComponent();
        }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute] public int? Metric { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute] public MudBlazor.Color? Color { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute] public string ColorHex { get; set; }
        [global::Microsoft.AspNetCore.Components.ParameterAttribute] public RenderFragment ChildContent { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JSRuntime { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ISnackbar Snackbar { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IDialogService DialogService { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// With ColorHex "#336699" this returns "font-weight:bold;color:#336699", and with ColorHex
        /// null it returns just "font-weight:bold".
        /// </summary>
        string GetMetricStyle()
        {
            var style = "font-weight:bold";
            if (ColorHex != null)
            {
                style += $";color:{ColorHex}";
            }
            return style;
        }
        /// <summary>
        /// Runs once per component instance, so Add cannot hit a duplicate key; the style and
        /// colour reflect Color and ColorHex as they were at first initialisation.
        /// </summary>
        protected override void OnInitialized()
        {
            InputAttributes.Add("Style", GetMetricStyle());
            // When both are set, Color is left out so only the inline hex colour applies to the
            // text.
            if (Color.HasValue && ColorHex is null)
            {
                InputAttributes.Add("Color", Color);
            }
        }
        /// <summary>
        /// Created with the object, so it exists before OnInitialized fills it and before the first
        /// render reads it.
        /// </summary>
        Dictionary<string, object> InputAttributes { get; set; } = new();
        string kpiClass = "d-flex align-content-start align-center flex-wrap flex-grow-1 kpi-enrollment";
    }
}
