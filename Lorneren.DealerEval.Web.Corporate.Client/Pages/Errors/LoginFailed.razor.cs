/*
 * Shows a login-failure page that reads an integer `errorCode` from the current URL's query
 * string. It turns that code into a readable message through `AuthenticationFailureCode` and
 * builds the page's markup by hand in `BuildRenderTree`. `OnInitializedAsync` must set `ErrorCode`
 * before rendering, because the message is read from it while the card is built. The card shows a
 * logo, the message, a support hint and a button linking to the logout endpoint.
 */
using Lorneren.DealerEval.Application.Extensions;
using Lorneren.DealerEval.Application.Identity;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using MudBlazor;
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Microsoft.JSInterop;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Errors;

[Route("/errors/loginfailed")]
[Layout(typeof(LoginLayout))]
public class LoginFailed : ComponentBase
{
    /// <summary>
    /// Stays null when the query has no `errorCode` key, so the message line renders empty.
    /// </summary>
    public int? ErrorCode { get; set; }

    /// <summary>
    /// The awaited base call returns an already completed task, so the query is parsed
    /// synchronously and `ErrorCode` is set before the first render.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The query is read from the absolute form of the current URI. For example,
        // `/errors/loginfailed?errorCode=3` yields the value "3" under key `errorCode`.
        if (QueryHelpers.ParseQuery(NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Query)
            .TryGetValue("errorCode", out var code))
        {
            // Casting the `StringValues` to string joins repeated keys with commas, so "1,2" fails
            // to convert. Any non-numeric text throws `FormatException` during initialization.
            ErrorCode = Convert.ToInt32((string)code);
        }
    }
    
    /// <summary>
    /// Recomputed on every render from `ErrorCode`. A null code gives a null message, and any
    /// integer casts to the enum type whether or not it names a defined member.
    /// </summary>
    string ErrorMessage => ((AuthenticationFailureCode?)ErrorCode)?.ToFriendlyErrorMessage();

    /// <summary>
    /// Sequence numbers are fixed per code position so the renderer's diff can match frames between
    /// renders. They must stay unique and increasing within each fragment, and gaps such as 18 or
    /// 20 do no harm. Every Open call needs a matching Close in reverse order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(0);
        builder.AddComponentParameter(1, nameof(MudContainer.MaxWidth), MaxWidth.Medium);
        builder.AddComponentParameter(2, nameof(MudContainer.Class), "");
        // Each nested `ChildContent` is a `RenderFragment` lambda that receives its own builder.
        // It is invoked later by the parent component, not inline here.
        builder.AddAttribute(3, nameof(MudContainer.ChildContent), (RenderFragment)(container =>
        {
            container.OpenElement(4, "div");
            container.AddAttribute(5, "class", "d-flex flex-column mud-width-full");
            container.OpenComponent<MudCard>(6);
            container.AddComponentParameter(7, nameof(MudCard.Elevation), 0);
            container.AddComponentParameter(8, nameof(MudCard.Square), true);
            container.AddComponentParameter(9, nameof(MudCard.Outlined), true);
            container.AddAttribute(10, nameof(MudCard.ChildContent), (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(11);
                card.AddComponentParameter(12, nameof(MudCardHeader.Class), "justify-content-center p-4");
                card.AddAttribute(13, nameof(MudCardHeader.ChildContent), (RenderFragment)(header =>
                {
                    header.OpenComponent<MudImage>(14);
                    header.AddComponentParameter(15, nameof(MudImage.Src), "/_content/Lorneren.DealerEval.Web.Shared/img/logo-lorneren-red.png");
                    header.AddComponentParameter(16, nameof(MudImage.Alt), "Lorneren");
                    header.AddComponentParameter(17, nameof(MudImage.Width), (int?)200);
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudDivider>(19);
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(21);
                card.AddComponentParameter(22, nameof(MudCardContent.Class), "p-5");
                card.AddAttribute(23, nameof(MudCardContent.ChildContent), (RenderFragment)(content =>
                {
                    content.OpenComponent<MudPaper>(24);
                    content.AddComponentParameter(25, nameof(MudPaper.Class), "text-center");
                    content.AddComponentParameter(26, nameof(MudPaper.Elevation), 0);
                    content.AddComponentParameter(27, nameof(MudPaper.Square), true);
                    content.AddAttribute(28, nameof(MudPaper.ChildContent), (RenderFragment)(paper =>
                    {
                        paper.OpenElement(29, "div");
                        paper.AddAttribute(30, "class", "red lighten-5 text-lorneren-red p-3");

                        paper.OpenComponent<MudText>(31);
                        paper.AddComponentParameter(32, nameof(MudText.Typo), Typo.h6);
                        paper.AddComponentParameter(33, nameof(MudText.Class), "mb-3");
                        paper.AddAttribute(34, nameof(MudText.ChildContent), (RenderFragment)(message =>
                        {
                            message.OpenElement(35, "b");
                            // Reads the computed property at render time, so it reflects whatever
                            // `ErrorCode` holds when this fragment runs.
                            message.AddContent(36, ErrorMessage);
                            message.CloseElement();
                        }));
                        paper.CloseComponent();

                        paper.OpenComponent<MudText>(38);
                        paper.AddComponentParameter(39, nameof(MudText.Class), "small");
                        paper.AddAttribute(40, nameof(MudText.ChildContent), (RenderFragment)(hint =>
                        {
                            // Inserted as raw markup, so the `small` tag renders as HTML rather
                            // than as escaped text.
                            hint.AddMarkupContent(41, "<small>Please contact support for assistance</small>");
                        }));
                        paper.CloseComponent();

                        paper.CloseElement();
                    }));
                    content.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<MudDivider>(43);
                card.CloseComponent();

                card.OpenComponent<MudCardActions>(45);
                card.AddComponentParameter(46, nameof(MudCardActions.Class), "text-center justify-content-center d-flex flex-column align-items-center p-3");
                card.AddAttribute(47, nameof(MudCardActions.ChildContent), (RenderFragment)(actions =>
                {
                    actions.OpenComponent<MudButton>(48);
                    actions.AddComponentParameter(49, nameof(MudButton.Variant), Variant.Filled);
                    actions.AddComponentParameter(50, nameof(MudButton.Color), Color.Primary);
                    actions.AddComponentParameter(51, nameof(MudButton.Class), "width-250");
                    // Setting `Href` makes the button render as a link that navigates to this
                    // server path.
                    actions.AddComponentParameter(52, nameof(MudButton.Href), "/api/authorization/account/logout");
                    actions.AddComponentParameter(53, nameof(MudButton.DropShadow), false);
                    actions.AddComponentParameter(54, nameof(MudButton.Size), Size.Large);
                    actions.AddAttribute(55, nameof(MudButton.ChildContent), (RenderFragment)(label =>
                    {
                        label.AddMarkupContent(56, "Go Back");
                    }));
                    actions.CloseComponent();
                }));
                card.CloseComponent();
            }));
            // Closes the `MudCard` opened with sequence 6 before the div opened with sequence 4,
            // keeping the nesting order.
            container.CloseComponent();
            container.CloseElement();
        }));
        builder.CloseComponent();
    }
    
    #region Injected Services

    [Inject] private TimeProvider TimeProvider { get; set; } = null!;
    /// <summary>
    /// Supplies the current URI that `OnInitializedAsync` parses. Injection happens before
    /// initialization, so the `null!` default is replaced by then.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private HttpClient HttpClient { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = null!;

    #endregion
}
