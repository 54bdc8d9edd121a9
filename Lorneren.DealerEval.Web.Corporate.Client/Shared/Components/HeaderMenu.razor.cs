/*
 * Renders the horizontal header navigation as a row of MudNavButton links inside a flat,
 * full-width MudPaper. The tree is built in code through BuildRenderTree rather than Razor markup.
 * AddNavButton writes one button per route into the paper's child content. The routes and labels
 * are fixed and appear in the order written.
 */
using System.Net.Http;
using Fluxor;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public class HeaderMenu : ComponentBase
{
    [Inject]
    private TimeProvider TimeProvider { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = default!;

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private HttpClient HttpClient { get; set; } = default!;

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are constant literals so Blazor's diff can match frames between
        // renders; they must not be computed at runtime.
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "d-flex justify-center flex-grow-1 gap-2 header-menu");
        builder.AddComponentParameter(2, "Style", "width:100%");
        builder.AddComponentParameter(3, "Elevation", 0);
        // MudPaper invokes this fragment with its own builder, so the div and buttons must be
        // written to content, not the outer builder.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "header-menu");
            // Dashboard uses NavLinkMatch.All, so it is highlighted only at exactly /dashboard.
            // The others use Prefix, so a page such as /dealers/5 still highlights Dealers.
            AddNavButton(content, "/dashboard", NavLinkMatch.All, "Dashboard");
            AddNavButton(content, "/dsms", NavLinkMatch.Prefix, "DSMs");
            AddNavButton(content, "/dbms", NavLinkMatch.Prefix, "DBMs");
            AddNavButton(content, "/dealers", NavLinkMatch.Prefix, "Dealers");
            AddNavButton(content, "/questionnaires", NavLinkMatch.Prefix, "Questionnaires");
            AddNavButton(content, "/evaluations", NavLinkMatch.Prefix, "Evaluations");
            AddNavButton(content, "/notifications", NavLinkMatch.Prefix, "Notifications");
            AddNavButton(content, "/reports", NavLinkMatch.Prefix, "Reports");
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each call reuses sequences 10 to 17, like the body of a loop. The diff pairs these repeated
    /// sibling frames by their position.
    /// </summary>
    private static void AddNavButton(RenderTreeBuilder builder, string link, NavLinkMatch match, string text)
    {
        builder.OpenComponent<MudNavButton>(10);
        builder.AddComponentParameter(11, "Variant", Variant.Text);
        builder.AddComponentParameter(12, "DropShadow", false);
        builder.AddComponentParameter(13, "Href", link);
        builder.AddComponentParameter(14, "Match", match);
        builder.AddComponentParameter(15, "Class", "ml-0");
        // The lambda captures text, so each button renders its own label when MudNavButton invokes
        // the fragment.
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, text)));
        builder.CloseComponent();
    }
}
