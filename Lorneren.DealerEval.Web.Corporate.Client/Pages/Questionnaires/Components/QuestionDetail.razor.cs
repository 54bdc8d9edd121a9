/*
 * Edits one question in place through a MudBlazor form that is built by hand in BuildRenderTree,
 * BuildFields and BuildButtons, using small helpers for grid items, text fields, selects and date
 * pickers. Every input writes straight back into the Question parameter through a setter lambda,
 * so the parent's object changes as the user types. A JSON copy taken at initialisation lets
 * Cancel put the edited fields back before the parent is told. AddOrUpdate validates the form,
 * which it can reach only after the first render has captured it, raises OnAdd or OnUpdate, and
 * then raises OnCancel if the handler asked for the editor to close.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Converters;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Questionnaires.Components
{
    public class QuestionDetail : ComponentBase
    {
        #region Parameters
        /// <summary>
        /// Supplied by an ancestor component. BuildFields reads its questionnaire type to choose
        /// the category options, and BuildButtons reads its status to disable the submit button, so
        /// both throw if it is missing.
        /// </summary>
        [CascadingParameter]
        public QuestionnaireModel Questionnaire { get; set; } = null!;

        /// <summary>
        /// Edited directly, not copied. When it is null the component renders nothing.
        /// </summary>
        [Parameter]
        public QuestionModel Question { get; set; }

        /// <summary>
        /// Raised instead of OnUpdate when IsNew or IsNewQuestionnaire is true. The handler can set
        /// Close on the shared arguments.
        /// </summary>
        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnAdd { get; set; }

        [Parameter]
        public EventCallback<AddOrUpdateQuestionEventArgs> OnUpdate { get; set; }

        [Parameter]
        public EventCallback OnCancel { get; set; }

        [Parameter]
        public bool IsNew { get; set; } = false;

        /// <summary>
        /// Besides forcing the Add path and the Add labels, this hides the Cancel button.
        /// </summary>
        [Parameter]
        public bool IsNewQuestionnaire { get; set; } = false;

        [Parameter]
        public string Category { get; set; }

        #endregion Parameters

        #region Properties

        /// <summary>
        /// Supplies the current local date that serves as the earliest date selectable in both date
        /// pickers.
        /// </summary>
        [Inject]
        private TimeProvider TimeProvider { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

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
        /// Assigned by the reference capture during rendering, so it stays null until the form has
        /// rendered once, and for good if Question is null.
        /// </summary>
        private MudForm _form;
        /// <summary>
        /// Snapshot used only by Cancel to restore the fields the user may have changed.
        /// </summary>
        private QuestionModel _original;
        private DateOnlyConverter _dateOnlyStringConverter = new DateOnlyConverter();

        #endregion Properties

        #region Methods
        protected override void OnInitialized()
        {
            // Serializing and deserializing gives a separate object, so later edits to Question
            // don't reach the snapshot. It is taken once per component instance, and a later
            // change of the Question parameter does not refresh it.
            _original = JsonSerializer.Deserialize<QuestionModel>(JsonSerializer.Serialize(Question));
        }

        private async Task Cancel()
        {
            // Only the properties assigned here are rolled back. Any other state on Question keeps
            // whatever it holds now.
            Question.QuestionCategory = _original.QuestionCategory;
            Question.QuestionGroup = _original.QuestionGroup;
            Question.CategoryName = _original.CategoryName;
            Question.GroupName = _original.GroupName;
            Question.QuestionDescription = _original.QuestionDescription;
            Question.IsRequired = _original.IsRequired;
            Question.IsPhotoRequired = _original.IsPhotoRequired;
            Question.NumberOfPhotos = _original.NumberOfPhotos;
            Question.Photo1Instructions = _original.Photo1Instructions;
            Question.Photo2Instructions = _original.Photo2Instructions;
            Question.Photo3Instructions = _original.Photo3Instructions;
            Question.Photo4Instructions = _original.Photo4Instructions;
            Question.FulfillmentTypeId = _original.FulfillmentTypeId;
            Question.QuestionStatusId = _original.QuestionStatusId;
            Question.EffectiveDate = _original.EffectiveDate;
            Question.EndDate = _original.EndDate;
            // Raised after the restore, so the parent already sees the original values when it
            // closes the editor.
            await OnCancel.InvokeAsync();
        }

        private async Task AddOrUpdate()
        {
            // Runs validation for the fields marked Required or given MaxLength. IsValid is read
            // only after validation has finished.
            await _form.Validate();
            if (!_form.IsValid)
            {
                return;
            }


            // The category select and the group text field bind to the name properties, so the
            // values the user chose are copied into the properties that get saved.
            Question.QuestionCategory = Question.CategoryName;
            Question.QuestionGroup = Question.GroupName;

            // The same instance goes to the handler, which can set Close on it. That flag is read
            // after the handler has finished.
            AddOrUpdateQuestionEventArgs eventArgs = new()
            {
                Question = Question
            };
            if (IsNew || IsNewQuestionnaire)
            {
                await OnAdd.InvokeAsync(eventArgs);
            }
            else
            {
                await OnUpdate.InvokeAsync(eventArgs);
            }

            // Closing here calls OnCancel without calling Cancel, so the saved edits stay on
            // Question.
            if (eventArgs.Close)
            {
                await OnCancel.InvokeAsync();
            }
        }
        #endregion Methods

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no question nothing is rendered and _form is never captured.
            if (Question == null)
            {
                return;
            }

            // The sequence numbers are fixed literals, so the renderer can match the same frames
            // between renders.
            builder.OpenComponent<MudForm>(0);
            builder.AddAttribute(1, "Model", Question);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<MudGrid>(0);
                formBuilder.AddAttribute(1, "Spacing", 1);
                formBuilder.AddAttribute(2, "ChildContent", (RenderFragment)BuildFields);
                formBuilder.CloseComponent();
            }));
            // Stores the form instance so AddOrUpdate can validate it.
            builder.AddComponentReferenceCapture(3, value => _form = (MudForm)value);
            builder.CloseComponent();
        }

        private void BuildFields(RenderTreeBuilder builder)
        {
            // Each AddItem call opens its own region with sequence 0 to 13, so the sequence
            // numbers inside every field helper can start again at 0. The categories offered
            // depend on the questionnaire's type id.
            AddItem(builder, 0, 6, null, null, b => AddSelect(b, "Category", Question.CategoryName, value => Question.CategoryName = value, true, items =>
            {
                foreach (QuestionCategories category in QuestionCategories.ListForQuestionnaireType(QuestionnaireTypes.FromValue(Questionnaire.QuestionnaireTypeId)))
                {
                    // Every option in a loop shares sequence 0, which works because AddSelectItem
                    // wraps each one in its own region.
                    AddSelectItem(items, 0, category.Value, category.Name);
                }
            }));

            AddItem(builder, 1, 6, null, null, b => AddTextField(b, "Group", Question.GroupName, value => Question.GroupName = value));

            AddItem(builder, 2, 12, null, null, b => AddTextField(b, "Question", Question.QuestionDescription, value => Question.QuestionDescription = value, required: true, maxLength: 200, lines: 3));

            AddItem(builder, 3, 6, 4, 2, b => AddSelect(b, "Required", Question.IsRequired, value => Question.IsRequired = value, false, items =>
            {
                AddSelectItem(items, 0, false, "No");
                AddSelectItem(items, 1, true, "Yes");
            }));

            // The chosen count also decides how many photo instruction fields appear below.
            // Picking "Yes - 2", for example, makes the next render show the fields for photos 1
            // and 2.
            AddItem(builder, 4, 6, 4, 2, b => AddSelect(b, "Photo", Question.NumberOfPhotos, value => Question.NumberOfPhotos = value, false, items =>
            {
                AddSelectItem(items, 0, 0, "No");
                AddSelectItem(items, 1, 1, "Yes - 1");
                AddSelectItem(items, 2, 2, "Yes - 2");
                AddSelectItem(items, 3, 3, "Yes - 3");
                AddSelectItem(items, 4, 4, "Yes - 4");
            }));

            AddItem(builder, 5, 6, 4, 2, b => AddSelect(b, "Fulfillment", Question.FulfillmentTypeId, value => Question.FulfillmentTypeId = value, true, items =>
            {
                foreach (FulfillmentTypes fulfillmentType in FulfillmentTypes.List)
                {
                    AddSelectItem(items, 0, fulfillmentType.Value, fulfillmentType.Name);
                }
            }));

            AddItem(builder, 6, 6, 4, 2, b => AddSelect(b, "Status", Question.QuestionStatusId, value => Question.QuestionStatusId = value, true, items =>
            {
                foreach (QuestionStatuses status in QuestionStatuses.List)
                {
                    AddSelectItem(items, 0, status.Value, status.Name);
                }
            }));

            AddItem(builder, 7, 6, 4, 2, b => AddDatePicker(b, "Effective Date", Question.EffectiveDate, value => Question.EffectiveDate = value));

            AddItem(builder, 8, 6, 4, 2, b => AddDatePicker(b, "End Date", Question.EndDate, value => Question.EndDate = value));

            // Thresholds count upward. With NumberOfPhotos at 3, items 9, 10 and 11 are rendered
            // and item 12 is left out. Lowering the count hides a field, but the text it held
            // stays on Question.
            if (Question.NumberOfPhotos >= 1)
            {
                AddItem(builder, 9, 12, null, null, b => AddTextField(b, "Photo #1 Instructions", Question.Photo1Instructions, value => Question.Photo1Instructions = value));
            }

            if (Question.NumberOfPhotos >= 2)
            {
                AddItem(builder, 10, 12, null, null, b => AddTextField(b, "Photo #2 Instructions", Question.Photo2Instructions, value => Question.Photo2Instructions = value));
            }

            if (Question.NumberOfPhotos >= 3)
            {
                AddItem(builder, 11, 12, null, null, b => AddTextField(b, "Photo #3 Instructions", Question.Photo3Instructions, value => Question.Photo3Instructions = value));
            }

            if (Question.NumberOfPhotos >= 4)
            {
                AddItem(builder, 12, 12, null, null, b => AddTextField(b, "Photo #4 Instructions", Question.Photo4Instructions, value => Question.Photo4Instructions = value));
            }

            // Last grid row, spanning the full width, holding the action buttons.
            AddItem(builder, 13, 12, null, null, b =>
            {
                b.OpenComponent<MudStack>(0);
                b.AddAttribute(1, "Row", true);
                b.AddAttribute(2, "Spacing", 2);
                b.AddAttribute(3, "ChildContent", (RenderFragment)BuildButtons);
                b.CloseComponent();
            });
        }

        private void BuildButtons(RenderTreeBuilder builder)
        {
            // The spacer in the row stack comes before the div, which places the buttons at the
            // end of the row.
            builder.OpenComponent<MudSpacer>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            // While a whole questionnaire is being created, no Cancel button is shown.
            if (!IsNewQuestionnaire)
            {
                builder.OpenComponent<MudButton>(2);
                builder.AddAttribute(3, "Variant", Variant.Outlined);
                builder.AddAttribute(4, "Color", Color.Primary);
                builder.AddAttribute(5, "Class", "mr-2");
                builder.AddAttribute(6, "Size", Size.Medium);
                builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Cancel")));
                builder.CloseComponent();
            }

            builder.OpenComponent<ProgressButton>(9);
            builder.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddOrUpdate));
            // The label follows the same IsNew or IsNewQuestionnaire test that AddOrUpdate uses to
            // choose between OnAdd and OnUpdate.
            builder.AddAttribute(11, "Text", IsNew || IsNewQuestionnaire ? "Add" : "Update");
            builder.AddAttribute(12, "InProgressText", IsNew || IsNewQuestionnaire ? "Adding..." : "Updating...");
            // Compared with the value of the inactive status, so no submission is possible on an
            // inactive questionnaire.
            builder.AddAttribute(13, "Disabled", Questionnaire.QuestionnaireStatusId == QuestionnaireStatuses.Inactive.Value);
            builder.AddAttribute(14, "Variant", Variant.Filled);
            builder.AddAttribute(15, "Color", Color.Primary);
            builder.AddAttribute(16, "Size", Size.Medium);
            builder.AddAttribute(17, "DisableElevation", true);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps content in a MudItem inside a region keyed by sequence. The sm and md breakpoints
        /// are only set when a value is given; passing null for both leaves the item at the xs
        /// width for every screen size.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, int? sm, int? md, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", xs);
            if (sm.HasValue)
            {
                builder.AddAttribute(2, "sm", sm.Value);
            }
            if (md.HasValue)
            {
                builder.AddAttribute(3, "md", md.Value);
            }
            builder.AddAttribute(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Value and ValueChanged together form a two-way binding. Typed text goes through setValue
        /// onto Question, and because the callback is created with this component as receiver, the
        /// component renders again afterwards. Required and MaxLength take part in form validation
        /// only when they are given.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, string label, string value, Action<string> setValue, bool required = false, int? maxLength = null, int? lines = null)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddAttribute(1, "Label", label);
            if (required)
            {
                builder.AddAttribute(2, "Required", true);
            }
            if (maxLength.HasValue)
            {
                builder.AddAttribute(3, "MaxLength", maxLength.Value);
            }
            builder.AddAttribute(4, "Variant", Variant.Filled);
            builder.AddAttribute(5, "Margin", Margin.Dense);
            if (lines.HasValue)
            {
                builder.AddAttribute(6, "Lines", lines.Value);
            }
            builder.AddAttribute(7, "Value", value);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
        }

        /// <summary>
        /// T is inferred from value, so the items fragment has to create MudSelectItem&lt;T&gt;
        /// options of that same type, for example bool for the Required select. A selection is
        /// written back through setValue, the same way AddTextField does it.
        /// </summary>
        private void AddSelect<T>(RenderTreeBuilder builder, string label, T value, Action<T> setValue, bool required, RenderFragment items)
        {
            builder.OpenComponent<MudSelect<T>>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Margin", Margin.Dense);
            if (required)
            {
                builder.AddAttribute(4, "Required", true);
            }
            builder.AddAttribute(5, "AnchorOrigin", Origin.BottomCenter);
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<T>(this, setValue));
            builder.AddAttribute(8, "ChildContent", items);
            builder.CloseComponent();
        }

        /// <summary>
        /// The region lets loops pass the same sequence for every option without clashing frames.
        /// The text is shown as the option's content.
        /// </summary>
        private static void AddSelectItem<T>(RenderTreeBuilder builder, int sequence, T value, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudSelectItem<T>>(0);
            builder.AddAttribute(1, "Value", value);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// MinDate is worked out again on every render from TimeProvider's local time, cut to
        /// midnight. A question edited on the 10th therefore offers dates from the 10th onward. The
        /// chosen date, or null, goes back through setValue.
        /// </summary>
        private void AddDatePicker(RenderTreeBuilder builder, string label, DateTime? value, Action<DateTime?> setValue)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "Variant", Variant.Filled);
            builder.AddAttribute(3, "Margin", Margin.Dense);
            builder.AddAttribute(4, "T", "DateTime?");
            builder.AddAttribute(5, "MinDate", (DateTime?)TimeProvider.GetLocalNow().Date);
            builder.AddAttribute(6, "Date", value);
            builder.AddAttribute(7, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.CloseComponent();
        }
        #endregion Rendering
    }
}
