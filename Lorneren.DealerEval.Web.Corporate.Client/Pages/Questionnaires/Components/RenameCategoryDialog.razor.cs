/*
 * Shows a dialog that lets the user pick a new category for a questionnaire from a dropdown and
 * hands the choice back to whoever opened it. The render tree is built by hand: a MudDialog whose
 * content is a required MudSelect listing the categories for QuestionnaireType, and whose actions
 * are Cancel and Rename buttons. The select writes each change into Category. Submit closes the
 * dialog with that value as an Ok result, and Cancel closes it as canceled. After rendering, focus
 * moves into the select through a reference captured while the tree is built.
 */
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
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

public class RenameCategoryDialog : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Parameter] public string Category { get; set; }
    [Parameter] public QuestionnaireTypes QuestionnaireType { get; set; }

    /// <summary>
    /// The caller receives the current Category. It starts as the passed-in parameter and each
    /// selection overwrites it, so pressing Rename without choosing returns the original value
    /// unchanged.
    /// </summary>
    private void Submit() => MudDialog.Close(DialogResult.Ok(Category));
    private void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Set by the reference capture inside BuildRenderTree, so it is null until the first render
    /// has completed.
    /// </summary>
    private MudSelect<string> _categoryField;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer can match frames between renders.
        // The numbers inside the option loop repeat for each item because they mark a position in
        // the source, not an item.
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "mb-4");
            content.OpenComponent<MudSelect<string>>(4);
            content.AddComponentParameter(5, "Label", "Category");
            content.AddComponentParameter(6, "Variant", Variant.Filled);
            content.AddComponentParameter(7, "Margin", Margin.Dense);
            content.AddComponentParameter(8, "Style", "width: 500px");
            content.AddComponentParameter(9, "Required", true);
            content.AddComponentParameter(10, "AnchorOrigin", Origin.BottomCenter);
            content.AddComponentParameter(11, "Value", Category);
            // This is two-way binding done by hand. The chosen value is stored in Category through
            // an EventCallback tied to this component, which also re-renders it, so the select
            // shows the new Value on the next render.
            content.AddComponentParameter(12, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => Category = value));
            content.AddComponentParameter(13, "ChildContent", (RenderFragment)(options =>
            {
                // Each option's value is the category's Value and its visible text is its Name, so
                // Category ends up holding the Value string, not the label.
                foreach (var category in QuestionCategories.ListForQuestionnaireType(QuestionnaireType))
                {
                    options.OpenComponent<MudSelectItem<string>>(14);
                    options.AddComponentParameter(15, "Value", category.Value);
                    options.AddComponentParameter(16, "ChildContent",
                        (RenderFragment)(text => text.AddContent(17, category.Name)));
                    options.CloseComponent();
                }
            }));
            content.AddComponentReferenceCapture(18, reference => _categoryField = (MudSelect<string>)reference);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.AddAttribute(19, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenElement(20, "div");
            actions.AddAttribute(21, "class", "p-2");

            actions.OpenComponent<MudButton>(22);
            actions.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddComponentParameter(24, "Variant", Variant.Outlined);
            actions.AddComponentParameter(25, "Size", Size.Large);
            actions.AddComponentParameter(26, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(27, "Cancel")));
            actions.CloseComponent();

            actions.AddMarkupContent(28, " ");

            actions.OpenComponent<MudButton>(29);
            actions.AddComponentParameter(30, "Color", Color.Primary);
            actions.AddComponentParameter(31, "Variant", Variant.Filled);
            actions.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            actions.AddComponentParameter(33, "Size", Size.Large);
            actions.AddComponentParameter(34, "DropShadow", false);
            actions.AddComponentParameter(35, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(36, "Rename")));
            actions.CloseComponent();

            actions.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs after every render, not only the first, and relies on _categoryField having been
    /// captured by then.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await _categoryField.FocusAsync();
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
