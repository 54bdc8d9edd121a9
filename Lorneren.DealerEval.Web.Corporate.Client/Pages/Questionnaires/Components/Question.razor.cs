/*
 * Renders one question row of a questionnaire editor as a hand-built render tree. The top is a
 * header with the item name and, unless the questionnaire is new, an edit toggle and a menu for
 * Edit, Clone, Delete and View Log. Below it is a collapsible panel that holds QuestionDetail
 * while expanded. Expansion lives in _expanded, but a new questionnaire forces the panel open and
 * hides the header actions. Clone, delete and the detail's add/update all go to the parent's
 * callbacks with an AddOrUpdateQuestionEventArgs carrying QuestionItem. Delete asks for
 * confirmation in a dialog first.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components.SortableList;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Shared.Components;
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
    public class Question : ComponentBase
    {
        /// <summary>
        /// SVG markup handed to MudBlazor as an Icon value; CloseIcon and EditNoteIcon swap on the
        /// toggle button depending on _isExpanded.
        /// </summary>
        private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
        private const string EditNoteIcon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M3,10h11v2H3V10z M3,8h11V6H3V8z M3,16h7v-2H3V16z M18.01,12.87l0.71-0.71c0.39-0.39,1.02-0.39,1.41,0l0.71,0.71 c0.39,0.39,0.39,1.02,0,1.41l-0.71,0.71L18.01,12.87z M17.3,13.58l-5.3,5.3V21h2.12l5.3-5.3L17.3,13.58z\"/>";
        private const string MoreVertIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        [Inject]
        private TimeProvider TimeProvider { get; set; }

        [Inject]
        NavigationManager NavigationManager { get; set; }

        [Inject]
        ISnackbar Snackbar { get; set; }

        [Inject]
        IJSRuntime JSRuntime { get; set; }

        [Inject]
        IDispatcher Dispatcher { get; set; }

        [Inject]
        IDialogService DialogService { get; set; }

        [CascadingParameter]
        public QuestionnaireModel Questionnaire { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        AuthenticationStateProvider AuthState { get; set; }

        [Parameter]
        public QuestionModel QuestionItem { get; set; }

        [Parameter]
        public bool IsNewQuestionnaire { get; set; }

        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnAdd { get; set; }

        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnUpdate { get; set; }

        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnClone { get; set; }

        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnDelete { get; set; }

        [Parameter]
        public SortableItem Item { get; set; }

        /// <summary>
        /// Set only by this component's handlers; it starts false, so an existing question renders
        /// collapsed.
        /// </summary>
        private bool _expanded;
        /// <summary>
        /// A new questionnaire is always expanded whatever _expanded holds, and its header has no
        /// toggle, so the user cannot collapse it.
        /// </summary>
        private bool _isExpanded => _expanded || IsNewQuestionnaire;

        /// <summary>
        /// Sequence numbers are fixed literals in source order so the renderer can match frames
        /// between renders; gaps such as 16 or 29 are allowed, but reusing or reordering them would
        /// disturb diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Spacing", 2);
            builder.AddComponentParameter(2, "Row", true);
            builder.AddComponentParameter(3, "Justify", (Justify?)Justify.SpaceBetween);
            builder.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenElement(6, "div");
                // bool.ToString yields "True" or "False", so the class ends as "is-question-True"
                // or "is-question-False".
                header.AddAttribute(7, "class", "pl-2 name-level3 is-question-" + Item.IsQuestion.ToString());
                header.AddContent(8, Item.Name);
                header.CloseElement();

                // New questionnaires get no edit, clone, delete or log actions; only the name and
                // the always-open detail are shown.
                if (!IsNewQuestionnaire)
                {
                    header.OpenElement(9, "div");
                    header.AddAttribute(10, "class", "pr-2 d-flex");

                    header.OpenComponent<MudIconButton>(11);
                    // Icon and tooltip follow the state: expanded shows CloseIcon with "Cancel
                    // Edit", collapsed shows EditNoteIcon with "Edit Question".
                    header.AddComponentParameter(12, "Icon", _isExpanded ? CloseIcon : EditNoteIcon);
                    header.AddComponentParameter(13, "Size", Size.Small);
                    header.AddComponentParameter(14, "title", _isExpanded ? "Cancel Edit" : "Edit Question");
                    // Creating the callback with this as receiver makes the component re-render
                    // after the handler, so flipping _expanded shows without a StateHasChanged
                    // call.
                    header.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandCollapseClick));
                    header.CloseComponent();

                    header.OpenComponent<MudMenu>(17);
                    header.AddComponentParameter(18, "Dense", true);
                    header.AddComponentParameter(19, "Class", "d-flex align-items-center");
                    header.AddComponentParameter(20, "Size", Size.Small);
                    header.AddComponentParameter(21, "Icon", MoreVertIcon);
                    header.AddComponentParameter(22, "AnchorOrigin", Origin.BottomRight);
                    header.AddComponentParameter(23, "TransformOrigin", Origin.TopRight);
                    header.AddAttribute(24, "ChildContent", (RenderFragment)(menu =>
                    {
                        menu.OpenComponent<MudMenuItem>(25);
                        menu.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExpandCollapseClick));
                        menu.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, _isExpanded ? "Cancel Edit" : "Edit")));
                        menu.CloseComponent();

                        menu.OpenComponent<MudMenuItem>(30);
                        menu.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloneInternal));
                        // Clone is greyed out when the cascaded questionnaire's status equals the
                        // Inactive value, so Questionnaire must be supplied by an ancestor.
                        menu.AddComponentParameter(32, "Disabled", Questionnaire.QuestionnaireStatusId == QuestionnaireStatuses.Inactive.Value);
                        menu.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, "Clone")));
                        menu.CloseComponent();

                        menu.OpenComponent<MudMenuItem>(36);
                        menu.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteInternal));
                        menu.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, "Delete")));
                        menu.CloseComponent();

                        menu.OpenComponent<MudMenuItem>(41);
                        menu.AddComponentParameter(42, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GoToHistory));
                        menu.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, "View Log")));
                        menu.CloseComponent();
                    }));
                    header.CloseComponent();

                    header.CloseElement();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudCollapse>(46);
            // Three guards agree on _isExpanded: the collapse animation, the hidden attribute and
            // the conditional QuestionDetail below.
            builder.AddComponentParameter(47, "Expanded", _isExpanded);
            builder.AddComponentParameter(48, "Class", "");
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenElement(50, "div");
                body.AddAttribute(51, "class", "p-4");
                body.AddAttribute(52, "hidden", !_isExpanded);
                // QuestionDetail exists only while expanded. Collapsing removes it along with any
                // state it held, and reopening builds a fresh one from QuestionItem.
                if (_isExpanded)
                {
                    body.OpenComponent<QuestionDetail>(53);
                    body.AddComponentParameter(54, "Question", QuestionItem);
                    body.AddComponentParameter(55, "IsNewQuestionnaire", IsNewQuestionnaire);
                    // The detail's cancel collapses this row through OnCancel.
                    body.AddComponentParameter(56, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                    // Wrapping the parent's callback with this as receiver means this row
                    // re-renders once the parent's add or update handler completes. _expanded is
                    // left as it was here.
                    body.AddComponentParameter(57, "OnAdd", EventCallback.Factory.Create<AddOrUpdateQuestionEventArgs>(this, OnAdd));
                    body.AddComponentParameter(58, "OnUpdate", EventCallback.Factory.Create<AddOrUpdateQuestionEventArgs>(this, OnUpdate));
                    body.CloseComponent();
                }
                body.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared by the header button and the Edit menu item, so both toggle the same flag.
        /// </summary>
        private void ExpandCollapseClick()
        {
            _expanded = !_expanded;
        }

        /// <summary>
        /// Returns a completed task so it fits the Func&lt;Task&gt; shape used for the OnCancel
        /// callback.
        /// </summary>
        private Task OnCancel()
        {
            _expanded = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The parent handler may set Close on the shared args object; the row collapses only if it
        /// did, which is read after the await.
        /// </summary>
        private async Task CloneInternal()
        {
            var eventArgs = new AddOrUpdateQuestionEventArgs { Question = QuestionItem };
            await OnClone.InvokeAsync(eventArgs);

            if (eventArgs.Close)
            {
                _expanded = false;
            }
        }

        /// <summary>
        /// Nothing reaches the parent unless the confirmation dialog ends without cancel. After the
        /// parent's delete handler finishes, the row collapses.
        /// </summary>
        private async Task DeleteInternal()
        {
            var parameters = new DialogParameters
            {
                { "ContentText", $"Are you sure you want to permanently delete this question?" },
                { "ButtonText", $"Delete" },
                { "Color", Color.Error }
            };

            // The dialog options come from Globals.DefaultDialogOptions, and the Color parameter
            // shows the confirm button in the error colour.
            var dialog = await DialogService.ShowAsync<ConfirmationDialog>($"Delete Question?", parameters, Globals.DefaultDialogOptions);
            var dialogResult = await dialog.Result;
            if (!dialogResult.Canceled)
            {
                await OnDelete.InvokeAsync(new AddOrUpdateQuestionEventArgs { Question = QuestionItem });
                _expanded = false;
            }
        }

        /// <summary>
        /// forceLoad false keeps navigation inside the client app instead of reloading the page;
        /// the route is built from the question's questionnaire and question ids.
        /// </summary>
        private void GoToHistory()
        {
            NavigationManager.NavigateTo(PageRoutes.QuestionnaireQuestions.History(QuestionItem.QuestionnaireId, QuestionItem.QuestionnaireQuestionId), forceLoad: false);
        }
    }
}
