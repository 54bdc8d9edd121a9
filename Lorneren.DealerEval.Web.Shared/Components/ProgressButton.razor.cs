/*
 * Wraps a MudButton so that, while the caller's click handler is awaited, the button is disabled
 * and its label changes from Text to InProgressText, optionally with a small spinner in front.
 * BuildRenderTree forwards the appearance parameters to MudButton and sends its clicks to
 * OnClickInternal. OnClickInternal sets the private in-progress flag, re-renders, awaits OnClick
 * and then clears the flag. RenderButtonContent reads the same flag to pick which label to draw,
 * so that flag is the only state linking the click path to the rendered content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Web.Shared.Components
{
    public class ProgressButton : ComponentBase
    {
        /// <summary>
        /// True only while OnClickInternal is running, from its start until its finally block. Both
        /// the Disabled parameter and the content fragment read it.
        /// </summary>
        private bool _inProgress;

        [Parameter]
        [Category(CategoryTypes.Button.Behavior)]
        public bool Disabled { get; set; } = false;

        [Parameter] public string Text { get; set; }
        [Parameter] public string InProgressText { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Behavior)]
        public bool ShowProgressIcon { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Behavior)]
        public string StartIcon { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Behavior)]
        public string EndIcon { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public string IconClass { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public Color IconColor { get; set; } = Color.Inherit;

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public Color Color { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public Size Size { get; set; } = Size.Medium;

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public Variant Variant { get; set; }

        [Parameter]
        [Category("Common")]
        public string Class { get; set; }

        [Parameter]
        [Category("Common")]
        public string Style { get; set; }

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public bool FullWidth { get; set; } = false;

        [Parameter]
        [Category(CategoryTypes.Button.Appearance)]
        public bool DisableElevation { get; set; } = false;

        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudButton>(0);
            // Combining the caller's flag with the in-progress flag stops a second click from
            // starting another OnClick while one is still being awaited.
            builder.AddComponentParameter(1, "Disabled", Disabled || _inProgress);
            // Creating the callback with this component as receiver makes the framework re-render
            // it around the handler's task, in addition to the explicit StateHasChanged calls.
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickInternal));
            builder.AddComponentParameter(3, "Variant", Variant);
            builder.AddComponentParameter(4, "Color", Color);
            builder.AddComponentParameter(5, "Class", Class);
            builder.AddComponentParameter(6, "Style", Style);
            builder.AddComponentParameter(7, "StartIcon", StartIcon);
            builder.AddComponentParameter(8, "EndIcon", EndIcon);
            builder.AddComponentParameter(9, "IconColor", IconColor);
            builder.AddComponentParameter(10, "IconClass", IconClass);
            builder.AddComponentParameter(11, "Size", Size);
            builder.AddComponentParameter(12, "FullWidth", FullWidth);
            // The value is inverted: DisableElevation true sends DropShadow false, so the default
            // of false keeps the shadow.
            builder.AddComponentParameter(13, "DropShadow", !DisableElevation);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderButtonContent);
            builder.CloseComponent();
        }

        private void RenderButtonContent(RenderTreeBuilder builder)
        {
            if (!_inProgress)
            {
                builder.OpenElement(23, "span");
                builder.AddContent(24, Text);
                builder.CloseElement();
                return;
            }

            // The spinner is optional, but the italic InProgressText span below is drawn whenever
            // the flag is set.
            if (ShowProgressIcon)
            {
                builder.OpenComponent<MudProgressCircular>(15);
                builder.AddComponentParameter(16, "Class", "ms-n1");
                builder.AddComponentParameter(17, "Size", Size.Small);
                builder.AddComponentParameter(18, "Indeterminate", true);
                builder.CloseComponent();
            }

            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "ms-2");
            builder.AddAttribute(21, "style", "font-style: italic");
            builder.AddContent(22, InProgressText);
            builder.CloseElement();
        }

        private async Task OnClickInternal()
        {
            try
            {
                _inProgress = true;
                // Requests a render before OnClick is awaited, so the disabled, in-progress look
                // shows while the handler runs.
                StateHasChanged();
                await OnClick.InvokeAsync();
            }
            finally
            {
                // Because this runs in finally, the flag is cleared and the button re-rendered
                // even when OnClick throws, so it never stays disabled. The exception still
                // propagates.
                _inProgress = false;
                StateHasChanged();
            }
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
}
