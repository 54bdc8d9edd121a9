/*
 * Renders one evaluation answer as a two-column Blazor component, built by hand in
 * BuildRenderTree: the question number, a menu, the description, notes, and either a status chip
 * or an inline editor on the left, and a photo carousel on the right. Editing is a three-step
 * cycle on shared fields: Edit snapshots the status and reason, the editor writes changes straight
 * into Answer, and then CancelEdit restores the snapshot or UpdateAnswerAsync validates, saves
 * through the answer service and asks the cascading category component to refresh. Photos come
 * from embedded base64 images in the dealer app and from URLs otherwise. A placeholder appears
 * when the answer reports photos that are not loaded. CS8618 is disabled because parameters and
 * injected services are assigned by the framework, not by a constructor.
 */
#pragma warning disable CS8618

using static Lorneren.DealerEval.Application.Features.EvaluationAnswers.Commands.UpdateEvaluationAnswer;
using Lorneren.DealerEval.Application.Features.EvaluationAnswers.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Shared.Configuration;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components;

/// <summary>
/// Component with no .razor markup; every element is emitted through RenderTreeBuilder calls with
/// fixed sequence numbers so the renderer's diff can match elements between renders.
/// </summary>
public class EvaluationQuestionAnswer : ComponentBase
{
    /// <summary>
    /// SVG path markup passed as the MudIcon Icon value for the menu button and, below, for the
    /// carousel arrow templates.
    /// </summary>
    private const string MenuIcon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    private const string PreviousIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M15.41 16.59L10.83 12l4.58-4.59L14 6l-6 6 6 6 1.41-1.41z\"/>";

    private const string NextIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M8.59 16.59L13.17 12 8.59 7.41 10 6l6 6-6 6-1.41-1.41z\"/>";

    private const string ArrowButtonClass =
        "mud-button-root mud-icon-button mud-icon-button-color-inherit mud-ripple mud-ripple-icon";

    private const string ArrowIconClass = "mud-ripple mud-ripple-icon mud-icon-button-size-medium skip";

    private const string CarouselItemClass = "p-2 d-flex justify-content-center";

    private const string ImageStyle = "max-height: 250px; cursor: pointer;";

    [Parameter]
    public EvaluationAnswerViewModel Answer { get; set; }

    [Parameter]
    public EvaluationOverviewViewModel EvaluationOverview { get; set; }

    [Parameter]
    public int QuestionIndex { get; set; }

    [Parameter]
    public bool ReadOnly { get; set; }

    [CascadingParameter]
    public EvaluationQuestionCategory EvaluationCategoryComponent { get; set; }

    [Inject]
    public IEvaluationAnswerService EvaluationAnswerService { get; set; }

    [Inject]
    public IImageService ImageService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Validates the whole Answer before a save; its error messages are what the ErrorList at the
    /// top of the component shows.
    /// </summary>
    private readonly AnswerUpdateValidator _answerUpdateValidator = new();
    /// <summary>
    /// Replaced wholesale, never appended to: a failed save swaps in the new messages, and a
    /// successful save or a cancel resets it to an empty list.
    /// </summary>
    private IEnumerable<string> _errors = new List<string>();

    private bool _isEditing;
    /// <summary>
    /// Snapshot taken by Edit so CancelEdit can undo changes the editor already wrote into Answer.
    /// </summary>
    private EvaluationStatuses _previousStatus;
    private string _previousUpdatedReason;

    /// <summary>
    /// Re-evaluated on every access, so the option list follows the answer's current category;
    /// special-project answers get their own status list.
    /// </summary>
    private IList<EvaluationStatuses> _availableStatuses =>
        Answer.QuestionCategory ==
        QuestionCategories.SpecialProject
            ? EvaluationStatuses.ListForEvaluationAnswerSpecialProject
            : EvaluationStatuses.ListForEvaluationAnswer;

    /// <summary>
    /// Only special-project answers get the combined labels, e.g. Compliant shows as "Yes /
    /// Compliant"; every other case falls back to the status's own Name.
    /// </summary>
    private string GetStatusName(EvaluationStatuses status)
    {
        if (Answer.QuestionCategory == QuestionCategories.SpecialProject)
            if (status == EvaluationStatuses.Compliant)
                return "Yes / Compliant";

        if (Answer.QuestionCategory == QuestionCategories.SpecialProject)
            if (status == EvaluationStatuses.NotCompliant)
                return "No / Not Compliant";

        return status.Name;
    }

    /// <summary>
    /// Pairs each URL with its position so a click can open the full-screen viewer at that image;
    /// returns null when PhotoUrls is null, so callers check Any first.
    /// </summary>
    private IList<(string url, int index)> ImageUrls()
    {
        return Answer.PhotoUrls?.Select((url, index) => (url, index)).ToList();
    }

    /// <summary>
    /// Same pairing for embedded images. It is called again inside the click handler, so the viewer
    /// gets the list as it stands at click time.
    /// </summary>
    private IList<(EvaluationAnswerImageModel image, int index)> Images()
    {
        return Answer.Photos?.Select((image, index) => (image, index)).ToList();
    }

    /// <summary>
    /// The image source depends on the app: the dealer app reads Photos and others read PhotoUrls.
    /// A null or empty source counts as no images.
    /// </summary>
    private bool HasImages()
    {
        if (!EvaluationOverview.IsDealerApp && Answer.PhotoUrls?.Any() == true)
            return true;

        if (EvaluationOverview.IsDealerApp && Answer.Photos?.Any() == true)
            return true;

        return false;
    }

    /// <summary>
    /// Validation runs first, and a failure keeps the editor open with the messages shown and
    /// nothing sent to the service.
    /// </summary>
    private async Task UpdateAnswerAsync()
    {
        if (!AnswerUpdateIsValid(out var errors))
        {
            HandleError(errors);
            return;
        }

        // Not cancellable from here. If the call throws, the remaining steps are skipped, so the
        // editor stays open and the old errors remain.
        await EvaluationAnswerService.UpdateAnswerStatusAsync(EvaluationOverview.Id, Answer, CancellationToken.None);

        _errors = new List<string>();

        // Requires the component to sit inside a cascading EvaluationQuestionCategory; the parent
        // refresh lets sibling questions and totals re-render with the saved status.
        EvaluationCategoryComponent.Refresh();

        _isEditing = false;
    }

    private void Edit()
    {
        // Both values are captured before the reason is cleared below; reversing these steps would
        // lose the old reason for CancelEdit.
        _previousStatus = Answer.StatusId;
        _previousUpdatedReason = Answer.UpdatedReason;

        // The editor starts with an empty reason field instead of the previous change's reason.
        Answer.UpdatedReason = string.Empty;

        _isEditing = true;
    }

    private void CancelEdit()
    {
        // The status select and reason field write into Answer on every change, so cancelling must
        // put both snapshot values back.
        Answer.StatusId = _previousStatus;

        Answer.UpdatedReason = _previousUpdatedReason;

        _errors = new List<string>();

        _isEditing = false;
    }

    private bool AnswerUpdateIsValid(out IEnumerable<string> errors)
    {
        var validationResult = _answerUpdateValidator.Validate(Answer);

        // Deferred Select over the validator's errors; the messages are enumerated when ErrorList
        // renders them.
        errors = validationResult.Errors.Select(e => e.ErrorMessage);

        return validationResult.IsValid;
    }

    private string GetImageSrc(EvaluationAnswerImageModel image)
    {
        // Builds a data URI from the image's base64 Content, so embedded photos display without a
        // separate request.
        return $"data:image/png;base64, {image.Content}";
    }

    private void HandleError(IEnumerable<string> errors)
    {
        _errors = errors;
    }

    /// <summary>
    /// The grid splits the 12-column row into 7 columns for the question and 5 for photos.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ErrorList>(0);
        builder.AddAttribute(1, "Errors", _errors);
        builder.CloseComponent();

        builder.OpenComponent<MudGrid>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddAttribute(1, "xs", 7);
            grid.AddAttribute(2, "ChildContent", (RenderFragment)RenderQuestion);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(3);
            grid.AddAttribute(4, "xs", 5);
            grid.AddAttribute(5, "ChildContent", (RenderFragment)RenderPhotos);
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderQuestion(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "d-flex align-items-center gap-2");

        builder.OpenComponent<MudText>(3);
        builder.AddAttribute(4, "Class", "evaluation-question-index");
        // A not-compliant answer colors its question number with the primary color so it stands
        // out.
        builder.AddAttribute(5, "Color", Answer.StatusId == EvaluationStatuses.NotCompliant ? Color.Primary : Color.Default);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(text =>
        {
            text.AddContent(0, "Question ");
            // QuestionIndex is zero-based, so index 0 renders as "Question 1".
            text.AddContent(1, QuestionIndex + 1);
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudMenu>(7);
        builder.AddAttribute(8, "Dense", true);
        builder.AddAttribute(9, "Class", "d-flex align-items-center");
        builder.AddAttribute(10, "Size", Size.Small);
        builder.AddAttribute(11, "Icon", MenuIcon);
        builder.AddAttribute(12, "AnchorOrigin", Origin.BottomRight);
        builder.AddAttribute(13, "TransformOrigin", Origin.TopRight);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderMenuItems);
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddContent(16, Answer.QuestionDescription);
        builder.CloseElement();

        // The notes block is left out entirely when notes are null or empty rather than rendering
        // an empty div.
        if (!string.IsNullOrEmpty(Answer.Notes))
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "my-1");
            builder.OpenComponent<MudText>(19);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(0, Answer.Notes)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Edit mode replaces the status chip with the editor grid; the two are never shown
        // together.
        if (_isEditing)
        {
            builder.OpenComponent<MudGrid>(21);
            builder.AddAttribute(22, "Spacing", 0);
            builder.AddAttribute(23, "Class", "mt-4");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)RenderEditor);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<EvaluationStatusChip>(25);
            builder.AddAttribute(26, "Class", "evaluation-question-status");
            // The chip receives the status's Value for its styling, while its text comes from
            // GetStatusName, so special-project wording appears here too.
            builder.AddAttribute(27, "EvaluationStatusId", Answer.StatusId.Value);
            builder.AddAttribute(28, "ChildContent", (RenderFragment)(chip =>
                chip.AddContent(0, GetStatusName(Answer.StatusId))));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private void RenderMenuItems(RenderTreeBuilder builder)
    {
        // Read-only answers drop the Edit entry, but View Log stays available in both modes.
        if (!ReadOnly)
        {
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Edit));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, "Edit")));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudMenuItem>(3);
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // Builds the history route from the evaluation id and this answer's id.
            NavigationManager.NavigateTo(PageRoutes.EvaluationAnswers.History(EvaluationOverview.Id, Answer.EvaluationAnswerId));
        }));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(item => item.AddContent(0, "View Log")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Both inputs bind by hand with Value plus ValueChanged and write directly into Answer, which
    /// is why CancelEdit needs the snapshot fields.
    /// </summary>
    private void RenderEditor(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudSelect<EvaluationStatuses>>(0);
            item.AddAttribute(1, "Label", "Status");
            item.AddAttribute(2, "Placeholder", "Select a Status");
            item.AddAttribute(3, "Variant", Variant.Filled);
            item.AddAttribute(4, "Margin", Margin.Dense);
            item.AddAttribute(5, "Required", true);
            item.AddAttribute(6, "AnchorOrigin", Origin.BottomCenter);
            item.AddAttribute(7, "Value", Answer.StatusId);
            item.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<EvaluationStatuses>(this, status =>
            {
                Answer.StatusId = status;
            }));
            // Options come from RenderStatusItems, which reads _availableStatuses at render time.
            item.AddAttribute(9, "ChildContent", (RenderFragment)RenderStatusItems);
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(3);
        builder.AddAttribute(4, "xs", 12);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudTextField<string>>(0);
            item.AddAttribute(1, "Label", "Reason for change");
            item.AddAttribute(2, "Variant", Variant.Filled);
            item.AddAttribute(3, "Lines", 2);
            item.AddAttribute(4, "Value", Answer.UpdatedReason);
            item.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, reason =>
            {
                Answer.UpdatedReason = reason;
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(6);
        builder.AddAttribute(7, "xs", 12);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderEditorActions);
        builder.CloseComponent();
    }

    private void RenderStatusItems(RenderTreeBuilder builder)
    {
        // Each option is labelled through GetStatusName, so the select and the chip use the same
        // wording for special projects.
        foreach (var status in _availableStatuses)
        {
            builder.OpenComponent<MudSelectItem<EvaluationStatuses>>(0);
            builder.AddAttribute(1, "Value", status);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => item.AddContent(0, GetStatusName(status))));
            builder.CloseComponent();
        }
    }

    private void RenderEditorActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddAttribute(1, "Row", true);
        builder.AddAttribute(2, "Spacing", 2);
        builder.AddAttribute(3, "Class", "mt-2");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
        {
            // The spacer pushes the Cancel and Save buttons to the right edge of the row.
            stack.OpenComponent<MudSpacer>(0);
            stack.CloseComponent();

            stack.OpenElement(1, "div");

            stack.OpenComponent<MudButton>(2);
            stack.AddAttribute(3, "Variant", Variant.Outlined);
            stack.AddAttribute(4, "Color", Color.Primary);
            stack.AddAttribute(5, "Class", "mr-2");
            stack.AddAttribute(6, "Size", Size.Medium);
            stack.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
            stack.AddAttribute(8, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Cancel")));
            stack.CloseComponent();

            // Save runs UpdateAnswerAsync; "Saving..." is passed as the button's in-progress text.
            stack.OpenComponent<ProgressButton>(9);
            stack.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateAnswerAsync));
            stack.AddAttribute(11, "Text", "Save");
            stack.AddAttribute(12, "InProgressText", "Saving...");
            stack.AddAttribute(13, "Variant", Variant.Filled);
            stack.AddAttribute(14, "Color", Color.Primary);
            stack.AddAttribute(15, "Size", Size.Medium);
            stack.AddAttribute(16, "DisableElevation", true);
            stack.CloseComponent();

            stack.CloseElement();
        }));
        builder.CloseComponent();
    }

    private void RenderPhotos(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddAttribute(1, "Row", true);
        builder.AddAttribute(2, "Justify", (Justify?)Justify.FlexEnd);
        builder.AddAttribute(3, "AlignItems", (AlignItems?)AlignItems.Start);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenElement(0, "div");
            stack.AddAttribute(1, "style", "width: 100%;");

            // There are three outcomes: a carousel when images are loaded, a placeholder when none
            // are loaded but NumberOfPhotos is positive, and an empty div otherwise.
            if (HasImages())
            {
                stack.OpenComponent<MudCarousel<string>>(2);
                stack.AddAttribute(3, "AutoCycle", false);
                stack.AddAttribute(4, "ShowArrows", true);
                stack.AddAttribute(5, "ShowBullets", true);
                stack.AddAttribute(6, "EnableSwipeGesture", true);
                stack.AddAttribute(7, "Style", "height: 250px; width: 100%;");
                // Custom arrow templates replace the carousel's default buttons, built from the
                // icon markup above.
                stack.AddAttribute(8, "PreviousButtonTemplate", ArrowButton(PreviousIcon));
                stack.AddAttribute(9, "NextButtonTemplate", ArrowButton(NextIcon));
                stack.AddAttribute(10, "ChildContent", (RenderFragment)RenderCarouselItems);
                stack.CloseComponent();
            }
            else if (Answer.NumberOfPhotos > 0)
            {
                stack.OpenComponent<ImageNotAvailable>(11);
                stack.CloseComponent();
            }

            stack.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static because it uses only the icon argument; each call returns a new fragment for one
    /// arrow.
    /// </summary>
    private static RenderFragment ArrowButton(string icon) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "Class", ArrowButtonClass);
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "mud-icon-button-label");
        builder.OpenComponent<MudIcon>(4);
        builder.AddAttribute(5, "Class", ArrowIconClass);
        builder.AddAttribute(6, "Icon", icon);
        builder.AddAttribute(7, "Color", Color.Secondary);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    };

    private void RenderCarouselItems(RenderTreeBuilder builder)
    {
        // Uses the same app split as HasImages, so the carousel items come from the same source
        // that made HasImages true.
        if (EvaluationOverview.IsDealerApp)
        {
            if (Answer.Photos?.Any() == true)
            {
                foreach (var photo in Images())
                {
                    builder.OpenComponent<MudCarouselItem>(0);
                    builder.AddAttribute(1, "Class", CarouselItemClass);
                    builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                        RenderImage(item, GetImageSrc(photo.image), async () =>
                            await ImageService.ShowCarouselFullScreenAsync(Images().Select(x => x.image), photo.index))));
                    builder.CloseComponent();
                }
            }
            else if (Answer.NumberOfPhotos > 0)
            {
                builder.OpenComponent<ImageNotAvailable>(3);
                builder.CloseComponent();
            }
        }
        else if (Answer.PhotoUrls?.Any() == true)
        {
            foreach (var photo in ImageUrls())
            {
                builder.OpenComponent<MudCarouselItem>(4);
                builder.AddAttribute(5, "Class", CarouselItemClass);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
                    RenderImage(item, photo.url, async () =>
                        await ImageService.ShowCarouselFullScreenAsync(Answer.PhotoUrls, photo.index))));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Shared by both photo sources. Images are scaled to fit within a 250px height, and a click
    /// runs the supplied full-screen callback.
    /// </summary>
    private void RenderImage(RenderTreeBuilder builder, string src, Func<Task> showFullScreen)
    {
        builder.OpenComponent<MudImage>(0);
        builder.AddAttribute(1, "ObjectFit", ObjectFit.Contain);
        builder.AddAttribute(2, "Src", src);
        builder.AddAttribute(3, "Fluid", true);
        builder.AddAttribute(4, "Style", ImageStyle);
        builder.AddAttribute(5, "ObjectPosition", ObjectPosition.Center);
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, showFullScreen));
        builder.CloseComponent();
    }
}
