/*
 * Renders a multi-select drop-down of Levels values used as a filter. The options come from
 * _availableLevels, and each is rendered as one MudSelectItem through
 * TypeInference.CreateMudSelectItem_0. The text shown for each item comes from
 * GetLevelDisplayText, and the summary shown when several are picked comes from
 * GetLevelsMultiSelectText. Every selection change is routed to SelectedLevelsChangedInternal.
 * These members and _placeholder are supplied by LevelPickerBase, and this class declares no
 * selection state itself, since MudSelect keeps the chosen values and reports them through the
 * callback.
 */
using MudBlazor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class LevelPicker : LevelPickerBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The select is generic over Levels, so Value, ToStringFunc and SelectedValuesChanged
            // all deal in enum values rather than strings, and the items added in ChildContent
            // must carry the same type.
            __builder.OpenComponent<global::MudBlazor.MudSelect<global::Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>>(0);
            __builder.AddComponentParameter(1, "Label", (object)(string)("Filter by Level"));
            // Creating the callback with this as receiver makes Blazor re-render this component
            // once SelectedLevelsChangedInternal's task completes; the handler gets the whole
            // current set of picked levels, not just the one toggled.
            __builder.AddComponentParameter(2, "SelectedValuesChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<IEnumerable<global::Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<IEnumerable<global::Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>>((object)(this), (global::System.Func<IEnumerable<global::Lorneren.DealerEval.Domain.Data.Server.Enums.Levels>, Task>)(SelectedLevelsChangedInternal))));
            __builder.AddComponentParameter(3, "Class", (object)(string)("lorneren-select"));
            // MultiSelection is what makes SelectedValuesChanged and MultiSelectionTextFunc apply;
            // SelectAll and Clearable add shortcuts for picking every level or none.
            __builder.AddComponentParameter(4, "MultiSelection", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>((System.Boolean)(true)));
            // Receives the chosen items as a list of strings and returns the single line shown in
            // the closed box.
            __builder.AddComponentParameter(5, "MultiSelectionTextFunc", (object)new Func<List<string>, string>(GetLevelsMultiSelectText));
            __builder.AddComponentParameter(6, "SelectAll", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>((System.Boolean)(true)));
            __builder.AddComponentParameter(7, "Clearable", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>((System.Boolean)(true)));
            __builder.AddComponentParameter(8, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>((System.Boolean)(true)));
            __builder.AddComponentParameter(9, "Margin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Margin>((global::MudBlazor.Margin)(global::MudBlazor.Margin.Dense)));
            __builder.AddComponentParameter(10, "AnchorOrigin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>((global::MudBlazor.Origin)(global::MudBlazor.Origin.BottomCenter)));
            // Read on every render, so a new _placeholder value in the base class shows on the
            // next render.
            __builder.AddComponentParameter(11, "Placeholder", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(_placeholder));
            __builder.AddComponentParameter(12, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>((global::MudBlazor.Variant)(global::MudBlazor.Variant.Filled)));
            __builder.AddComponentParameter(13, "ToStringFunc", (object)new Func<Levels, string>(GetLevelDisplayText));
            __builder.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // One item per entry of _availableLevels, in that order; if it is empty the list
                // opens with no options.
                foreach (var level in _availableLevels)
                {
                    // The same sequence numbers 15 and 16 on every pass are fine here, because
                    // Blazor matches repeated items inside a loop by position.
                    __Blazor.Lorneren.DealerEval.Web.Shared.Components.LevelPicker.TypeInference.CreateMudSelectItem_0(__builder2, 15, 16, level);
                }
            }
            ));
            __builder.CloseComponent();
        }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JSRuntime { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ISnackbar Snackbar { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IDialogService DialogService { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager NavigationManager { get; set; }
    }
}
namespace __Blazor.Lorneren.DealerEval.Web.Shared.Components.LevelPicker
{
    #pragma warning disable 1591
    /// <summary>
    /// Lets the compiler infer MudSelectItem's type argument from the value passed in, here Levels,
    /// so each item matches its MudSelect&lt;Levels&gt; parent.
    /// </summary>
    file static class TypeInference
    {
        public static void CreateMudSelectItem_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0)
        {
            __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
            // Value is what the parent select adds to or removes from its selection when this item
            // is clicked.
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.CloseComponent();
        }
    }
    #pragma warning restore 1591
}
