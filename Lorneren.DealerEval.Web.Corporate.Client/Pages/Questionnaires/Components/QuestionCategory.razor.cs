/*
 * Renders one category row of a questionnaire's sortable list, building the tree directly with
 * RenderTreeBuilder instead of Razor markup. The header shows the category name and, unless
 * IsNewQuestionnaire is true, a rename menu and an "Add Question" button. The button opens a
 * collapsible panel holding a QuestionDetail editor for a new draft question. Adds, updates and
 * renames are not applied here; they are forwarded to the parent through the OnAdd, OnUpdate and
 * OnRename callbacks. The draft is rebuilt from _defaultQuestion at initialization and after each
 * add, so every new question starts from this category's defaults.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components
{
    public class QuestionCategory : ComponentBase
    {
        #region Inject

        [Inject] private TimeProvider TimeProvider { get; set; } = default!;
        [Inject] private NavigationManager NavigationManager { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
        [Inject] private Fluxor.IDispatcher Dispatcher { get; set; } = default!;
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private HttpClient HttpClient { get; set; } = default!;
        [Inject] private AuthenticationStateProvider AuthState { get; set; } = default!;

        #endregion
        #region Declarations

        /// <summary>
        /// Drives the MudCollapse, the detail div's hidden attribute and the Add button's disabled
        /// state; the button sets it and OnCancel clears it.
        /// </summary>
        private bool _expanded;
        /// <summary>
        /// Bound to the QuestionDetail editor. It is replaced rather than edited in place, so the
        /// child receives a new instance after each add.
        /// </summary>
        private QuestionModel _question = new();

        /// <summary>
        /// Supplied by an ancestor's CascadingValue; _renameDisabled and the Add button read its
        /// status and type.
        /// </summary>
        [CascadingParameter] public QuestionnaireModel Questionnaire { get; set; } = default!;
        [Parameter] public SortableItem Item { get; set; } = default!;
        [Parameter] public bool IsNewQuestionnaire { get; set; } = default!;
        [Parameter] public EventCallback<AddOrUpdateQuestionEventArgs> OnAdd { get; set; }
        [Parameter] public EventCallback<AddOrUpdateQuestionEventArgs> OnUpdate { get; set; }
        [Parameter] public EventCallback<RenameQuestionEventArgs> OnRename { get; set; }

        /// <summary>
        /// Renaming is blocked when the questionnaire is inactive or is a special project. For
        /// example, an active special-project questionnaire still gets a disabled menu.
        /// </summary>
        private bool _renameDisabled =>
            Questionnaire.QuestionnaireStatusId == QuestionnaireStatuses.Inactive ||
            QuestionnaireTypes.FromValue(Questionnaire.QuestionnaireTypeId) == QuestionnaireTypes.SpecialProject;
        #endregion
        #region Rendering
        /// <summary>
        /// Each RenderFragment gets its own builder, so sequence numbers restart at 0 in each
        /// method. They must stay fixed literals so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 2);
            builder.AddComponentParameter(2, "Row", true);
            builder.AddComponentParameter(3, "Justify", (Justify?)Justify.SpaceBetween);
            builder.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
            builder.CloseComponent();

            builder.OpenComponent<MudCollapse>(6);
            builder.AddComponentParameter(7, "Expanded", _expanded);
            builder.AddComponentParameter(8, "Class", "");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderQuestionDetail);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 1);
            builder.AddComponentParameter(2, "Row", true);
            builder.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexStart);
            builder.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderTitle);
            builder.CloseComponent();

            if (!IsNewQuestionnaire)
            {
                builder.OpenElement(6, "div");
                builder.OpenComponent<MudButton>(7);
                builder.AddComponentParameter(8, "Variant", Variant.Filled);
                builder.AddComponentParameter(9, "Color", Color.Primary);
                // The button is disabled while the panel is open, so in practice the toggle only
                // opens it; closing goes through OnCancel. It is also disabled for an inactive
                // questionnaire even when collapsed.
                builder.AddComponentParameter(10, "Disabled", _expanded || Questionnaire.QuestionnaireStatusId == QuestionnaireStatuses.Inactive);
                builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnExpandCollapseClick));
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, "Add Question")));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        private void RenderTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // bool.ToString yields "True" or "False", so the class is "is-question-True" or
            // "is-question-False", with a capital letter.
            builder.AddAttribute(1, "class", "name-level1 is-question-" + Item.IsQuestion.ToString());
            builder.AddContent(2, Item.Name);
            builder.CloseElement();

            if (!IsNewQuestionnaire)
            {
                builder.OpenComponent<MudMenu>(3);
                builder.AddComponentParameter(4, "Dense", true);
                builder.AddComponentParameter(5, "Class", "d-flex align-items-center");
                builder.AddComponentParameter(6, "Disabled", _renameDisabled);
                builder.AddComponentParameter(7, "Size", Size.Small);
                builder.AddComponentParameter(8, "Icon", Icons.Material.Filled.MoreVert);
                builder.AddComponentParameter(9, "AnchorOrigin", Origin.BottomRight);
                builder.AddComponentParameter(10, "TransformOrigin", Origin.TopRight);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(menu =>
                {
                    menu.OpenComponent<MudMenuItem>(0);
                    menu.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRenameInternal));
                    menu.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, "Rename")));
                    menu.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        private void RenderQuestionDetail(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-4");
            // Mirrors the collapse state so the editor is also hidden in the markup while
            // collapsed.
            builder.AddAttribute(2, "hidden", !_expanded);
            builder.OpenComponent<QuestionDetail>(3);
            builder.AddComponentParameter(4, "Category", Item.Name);
            builder.AddComponentParameter(5, "Question", _question);
            // Only closes the panel; the draft keeps any values entered so far.
            builder.AddComponentParameter(6, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            builder.AddComponentParameter(7, "OnAdd", EventCallback.Factory.Create<AddOrUpdateQuestionEventArgs>(this, OnAddInternal));
            // Passed straight through to the parent. Unlike OnAdd, it is not wrapped, so the draft
            // is not reset after an update.
            builder.AddComponentParameter(8, "OnUpdate", EventCallback.Factory.Create<AddOrUpdateQuestionEventArgs>(this, OnUpdate));
            // Always true, because this panel only creates questions.
            builder.AddComponentParameter(9, "IsNew", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        #endregion
        #region Initialization
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Set here rather than in the field initializer because _defaultQuestion reads
            // Item.Name, which is only available once parameters are assigned.
            _question = _defaultQuestion;
        }

        #endregion
        #region Methods
        private void OnExpandCollapseClick() => _expanded = !_expanded;

        private async Task OnAddInternal(AddOrUpdateQuestionEventArgs args)
        {
            // The parent's handler is awaited first. If it throws, the reset below is skipped and
            // the entered values are kept.
            await OnAdd.InvokeAsync(args);
            // A fresh draft with this category's defaults. Blazor re-renders after the
            // EventCallback handler completes, so the editor shows it.
            _question = _defaultQuestion;
        }

        private async Task OnRenameInternal()
        {
            var parameters = new DialogParameters
            {
                { nameof(RenameCategoryDialog.Category), Item.Name },
                { nameof(RenameCategoryDialog.QuestionnaireType), QuestionnaireTypes.FromValue(Questionnaire.QuestionnaireTypeId) }
            };

            var dialog = await DialogService.ShowAsync<RenameCategoryDialog>("Rename Category", parameters, Globals.DefaultDialogOptions);
            // Completes only when the dialog closes, whether it is confirmed or cancelled.
            var result = await dialog.Result;

            if (!result.Canceled)
            {
                // FromName carries the current name so the parent can find the category. The cast
                // assumes the dialog returns the new name as a string in result.Data.
                await OnRename.InvokeAsync(new RenameQuestionEventArgs
                {
                    FromName = Item.Name,
                    ToName = (string)result.Data!
                });
            }
        }

        private Task OnCancel()
        {
            // Returns a completed task so the method fits the Func<Task> overload of
            // EventCallback.Factory.Create.
            _expanded = false;
            return Task.CompletedTask;
        }

        #endregion
        #region Properties
        /// <summary>
        /// A computed property, so every read builds a new model and no draft is shared. The
        /// defaults are Quarterly fulfillment, Active status and required.
        /// </summary>
        private QuestionModel _defaultQuestion => new()
        {
            QuestionCategory = Item.Name,
            CategoryName = Item.Name,
            FulfillmentTypeId = FulfillmentTypes.Quarterly.Value,
            QuestionStatusId = QuestionStatuses.Active.Value,
            IsRequired = true
        };
        #endregion
    }
}
