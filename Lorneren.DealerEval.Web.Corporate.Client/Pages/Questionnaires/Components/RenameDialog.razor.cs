/*
 * Shows a general-purpose rename dialog with one required text field and a confirm button whose
 * label and color come from parameters. Edits in the field are copied into Name. Submit closes the
 * dialog with Name as an Ok result, and Cancel closes it as canceled. Once rendered, the field is
 * focused and its text selected, so typing replaces the current name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components;

public class RenameDialog : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Passed straight to the text field to cap the input length; 100 applies when the caller sets
    /// nothing.
    /// </summary>
    [Parameter] public int MaxLength { get; set; } = 100;
    [Parameter] public string ContentText { get; set; }
    [Parameter] public string ButtonText { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public string Label { get; set; }
    /// <summary>
    /// Colors only the confirm button; the Cancel button keeps its default color.
    /// </summary>
    [Parameter] public Color Color { get; set; }

    /// <summary>
    /// Returns Name as last written by the text field, or the caller's original value if it was
    /// never edited.
    /// </summary>
    private void Submit() => MudDialog.Close(DialogResult.Ok(Name));
    private void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Assigned by the reference capture while the content fragment renders, so it can only be used
    /// from OnAfterRenderAsync onward.
    /// </summary>
    private MudTextField<string> _nameField;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "mb-4");
            content.OpenComponent<MudTextField<string>>(4);
            content.AddComponentParameter(5, "Label", Label);
            content.AddComponentParameter(6, "Style", "width: 500px");
            content.AddComponentParameter(7, "Required", true);
            content.AddComponentParameter(8, "MaxLength", MaxLength);
            content.AddComponentParameter(9, "Variant", Variant.Filled);
            content.AddComponentParameter(10, "Value", Name);
            // Writing each change back into Name keeps Submit's result in step with what the user
            // typed. The callback is bound to this component, so the component re-renders with the
            // new value.
            content.AddComponentParameter(11, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Name = value));
            content.AddComponentReferenceCapture(12, reference => _nameField = (MudTextField<string>)reference);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddAttribute(13, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenElement(14, "div");
            actions.AddAttribute(15, "class", "p-2");

            actions.OpenComponent<MudButton>(16);
            actions.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddComponentParameter(18, "Variant", Variant.Outlined);
            actions.AddComponentParameter(19, "Size", Size.Large);
            actions.AddComponentParameter(20, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(21, "Cancel")));
            actions.CloseComponent();

            actions.AddMarkupContent(22, " ");

            actions.OpenComponent<MudButton>(23);
            actions.AddComponentParameter(24, "Color", Color);
            actions.AddComponentParameter(25, "Variant", Variant.Filled);
            actions.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            actions.AddComponentParameter(27, "Size", Size.Large);
            actions.AddComponentParameter(28, "DropShadow", false);
            // ButtonText is added as text content, so it is HTML-encoded, unlike the fixed Cancel
            // label, which is added as markup.
            actions.AddComponentParameter(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, ButtonText)));
            actions.CloseComponent();

            actions.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs after every render. Focusing first and then selecting puts the cursor in the field with
    /// the whole current name highlighted.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await _nameField.FocusAsync();
        await _nameField.SelectAsync();
    }

    #region Dependency Injectors
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private AuthenticationStateProvider AuthState { get; set; }
    #endregion
}
