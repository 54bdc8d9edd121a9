/*
 * Renders the vertical side navigation as a MudNavMenu of MudNavLink entries. The tree is built in
 * code through BuildRenderTree. It lists the same routes as the header bar, but Dashboard is the
 * only entry with an icon. Most entries match with NavLinkMatch.All here, unlike the header.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public class NavMenu : ComponentBase
{
    /// <summary>
    /// This is SVG path markup, passed as the Icon string that MudBlazor renders inside an svg
    /// element.
    /// </summary>
    private const string HomeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>";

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
        builder.OpenComponent<MudNavMenu>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
        {
            AddNavLink(content, "/dashboard", NavLinkMatch.All, "Dashboard", HomeIcon);
            // All means /dealers/5 does not highlight Dealers. Questionnaires, Evaluations and
            // Reports use Prefix, so their sub-pages do stay highlighted.
            AddNavLink(content, "/dsms", NavLinkMatch.All, "DSMs");
            AddNavLink(content, "/dbms", NavLinkMatch.All, "DBMs");
            AddNavLink(content, "/dealers", NavLinkMatch.All, "Dealers");
            AddNavLink(content, "/questionnaires", NavLinkMatch.Prefix, "Questionnaires");
            AddNavLink(content, "/evaluations", NavLinkMatch.Prefix, "Evaluations");
            AddNavLink(content, "/notifications", NavLinkMatch.All, "Notifications");
            AddNavLink(content, "/reports", NavLinkMatch.Prefix, "Reports");
        }));
        builder.CloseComponent();
    }

    private static void AddNavLink(RenderTreeBuilder builder, string href, NavLinkMatch match, string text, string? icon = null)
    {
        builder.OpenComponent<MudNavLink>(10);
        builder.AddComponentParameter(11, "Href", href);
        builder.AddComponentParameter(12, "Match", match);
        // When no icon is given, the parameter is left unset and MudNavLink keeps its own default.
        // Skipping sequence 13 conditionally is allowed, because sequences only need to be fixed
        // in the source.
        if (icon != null)
        {
            builder.AddComponentParameter(13, "Icon", icon);
        }
        // The lambda captures text, so each link renders its own label.
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, text)));
        builder.CloseComponent();
    }
}
