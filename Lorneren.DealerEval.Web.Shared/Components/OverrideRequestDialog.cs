/*
 * Dialog that asks for a reason for adding or removing an override and hands the request back to
 * whoever opened it. The text field is bound to _overrideRequest.Reason. The primary button runs
 * Ok, which validates that model with OverrideRequestValidator: on failure it shows the messages
 * through ErrorList and keeps the dialog open, and on success it stamps RequestType onto the model
 * and closes with it as an Ok result. Cancel closes with a cancelled result. RequestType also
 * picks the field label and the button text, and DefaultOptions is offered to callers that open
 * this dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using static Lorneren.DealerEval.Application.Features.Evaluations.Commands.OverrideEvaluation;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using FluentValidation.Results;
using MudBlazor;
using FluentValidation;
using Lorneren.DealerEval.Web.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class OverrideRequestDialog : ComponentBase
    {
        private const string AddOverrideReason = "Reason for adding override";
        private const string RemoveOverrideReason = "Reason for removing override"; 
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudDialog>(0);
            __builder.AddAttribute(1, "DialogContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // ErrorList is empty at first; after a failed Ok, _errors holds a new list and the
                // click callback's re-render shows the messages.
                __builder2.OpenComponent<ErrorList>(2);
                __builder2.AddComponentParameter(3, "Errors", _errors);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(4, "\r\n        ");
                __builder2.OpenComponent<global::MudBlazor.MudTextField<global::System.String>>(5);
                // Only OverrideRequestType.Add gets the add wording; every other RequestType value
                // gets the remove wording, and the OK button text further down follows the same
                // rule.
                __builder2.AddComponentParameter(6, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(RequestType == OverrideRequestType.Add ? AddOverrideReason : RemoveOverrideReason));
                // Immediate writes Reason on each keystroke rather than on blur, so Reason already
                // holds the typed text when Ok validates while the field still has focus.
                __builder2.AddComponentParameter(7, "Immediate", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((global::System.Boolean)(true)));
                __builder2.AddComponentParameter(8, "Lines", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Int32>((global::System.Int32)(2)));
                __builder2.AddComponentParameter(9, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>((global::MudBlazor.Variant)(global::MudBlazor.Variant.Filled)));
                __builder2.AddComponentParameter(10, "Style", (object)"width:600px");
                __builder2.AddComponentParameter(11, "Value", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(_overrideRequest.Reason));
                // Two-way binding writes straight into the model's Reason; the model reference is
                // readonly, but its properties stay mutable.
                __builder2.AddComponentParameter(12, "ValueChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _overrideRequest.Reason = __value, _overrideRequest.Reason))));
                // Swaps the placeholder instance in _reasonField for the rendered field before
                // OnAfterRenderAsync runs, so FocusAsync reaches the real input.
                __builder2.AddComponentReferenceCapture(13, (__value) => {
                    _reasonField = (global::MudBlazor.MudTextField<global::System.String>)__value;
                }
                );
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(14, "DialogActions", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "p-2");
                __builder2.OpenComponent<global::MudBlazor.MudButton>(17);
                __builder2.AddComponentParameter(18, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cancel)));
                __builder2.AddComponentParameter(19, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>((global::MudBlazor.Variant)(global::MudBlazor.Variant.Outlined)));
                __builder2.AddComponentParameter(20, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>((global::MudBlazor.Size)(global::MudBlazor.Size.Large)));
                __builder2.AddAttribute(21, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(22, "\r\n                Cancel\r\n            ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(23, "\r\n            ");
                __builder2.OpenComponent<global::MudBlazor.MudButton>(24);
                __builder2.AddComponentParameter(25, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>((global::MudBlazor.Color)(global::MudBlazor.Color.Primary)));
                __builder2.AddComponentParameter(26, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>((global::MudBlazor.Variant)(global::MudBlazor.Variant.Filled)));
                __builder2.AddComponentParameter(27, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Ok)));
                __builder2.AddComponentParameter(28, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>((global::MudBlazor.Size)(global::MudBlazor.Size.Large)));
                __builder2.AddComponentParameter(29, "DropShadow", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((global::System.Boolean)(false)));
                __builder2.AddAttribute(30, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Follows the same Add-versus-anything-else rule as the field label.
                    __builder3.AddContent(31, RequestType == OverrideRequestType.Add ? "Override" : "Remove Override");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JSRuntime { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private ISnackbar Snackbar { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private IDialogService DialogService { get; set; }
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Cascaded when the component is opened as a MudBlazor dialog; Cancel and Ok both depend
        /// on it, so the component must be shown that way rather than placed directly in markup.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public OverrideRequestType RequestType { get; set; }
        /// <summary>
        /// Starts as a plain instance so the field is never null; the reference capture during
        /// rendering replaces it.
        /// </summary>
        MudTextField<string> _reasonField = new MudTextField<string>();
        /// <summary>
        /// Replaced wholesale by Ok on each failure, never appended to, so only the latest
        /// validation's messages show.
        /// </summary>
        List<string> _errors = new List<string>();
        /// <summary>
        /// One model per dialog instance; the typed Reason lives here, and this same object is
        /// returned as the dialog result's data.
        /// </summary>
        private readonly OverrideRequestModel _overrideRequest = new OverrideRequestModel();
        private readonly OverrideRequestValidator _overrideRequestValidator = new OverrideRequestValidator();
        void Cancel()
        {
            MudDialog.Cancel();
        }
        void Ok()
        {
            // On failure the dialog stays open with Reason intact, so the user can correct the
            // text and press the button again.
            if (!OverrideRequestIsValid(out var errors))
            {
                _errors = errors;
                return;
            }
            // Copied in just before closing, so the returned model carries the RequestType this
            // dialog was opened with.
            _overrideRequest.RequestType = RequestType;
            MudDialog.Close(DialogResult.Ok(_overrideRequest));
        }
        /// <summary>
        /// firstRender is ignored, so focus moves back to the reason field after every render,
        /// including the one after a failed Ok.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await _reasonField.FocusAsync();
        }
        /// <summary>
        /// Returns true with an empty list when the model passes. Otherwise it returns false with
        /// one message per failure in the order FluentValidation reports them, so two failing rules
        /// give two strings.
        /// </summary>
        bool OverrideRequestIsValid(out List<string> errors)
        {
            var result = _overrideRequestValidator.Validate(_overrideRequest);
            if (result.IsValid)
            {
                errors = new List<string>();
                return true;
            }
            errors = result.Errors.Select(error => error.ErrorMessage).ToList();
            return false;
        }
        /// <summary>
        /// Static and shared by every opening: a close button in the title, a backdrop click that
        /// dismisses the dialog, and width capped at Large.
        /// </summary>
        public static readonly DialogOptions DefaultOptions = new DialogOptions()
            { CloseButton = true, BackdropClick = true, MaxWidth = MaxWidth.Large };
    }
}
