/*
 * Renders the dashboard page at /dashboard inside MainLayout. It shows a browser title, a header
 * strip holding a BusinessUnitPageTitle, and a body grid of eight DashboardTile links built from a
 * fixed title/URL table. All markup comes from BuildRenderTree with hand-numbered
 * RenderTreeBuilder sequences, and nothing is loaded, so the output depends only on that table.
 * The class derives from FluxorComponent, so it subscribes to the injected AppState and a change
 * to that state re-renders this same tree.
 */
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Dashboard;

[Authorize]
[Route("/dashboard")]
[Layout(typeof(MainLayout))]
public class Index : Fluxor.Blazor.Web.Components.FluxorComponent
{
    [Inject]
    private Fluxor.IState<AppState> State { get; set; } = null!;

    [Inject]
    private TimeProvider TimeProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The two content pieces are joined into one title, giving "Dashboard | Lorneren Dealer
        // Evaluation" in the browser tab.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Dashboard | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        // The header paper is flat and square-cornered, and its bottom-border class separates it
        // from the body paper that follows.
        builder.OpenComponent<MudPaper>(5);
        builder.AddComponentParameter(6, "Elevation", 0);
        builder.AddComponentParameter(7, "Square", true);
        builder.AddComponentParameter(8, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenElement(10, "div");
            headerBuilder.AddAttribute(11, "class", "d-flex align-items-center justify-content-between");
            headerBuilder.OpenComponent<BusinessUnitPageTitle>(12);
            headerBuilder.AddComponentParameter(13, "Title", "Dashboard");
            headerBuilder.CloseComponent();
            headerBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(15);
        builder.AddComponentParameter(16, "Elevation", 0);
        builder.AddComponentParameter(17, "Square", true);
        builder.AddComponentParameter(18, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenComponent<MudPaper>(20);
            bodyBuilder.AddComponentParameter(21, "Class", "d-flex align-start flex-grow-1 gap-4");
            bodyBuilder.AddComponentParameter(22, "Elevation", 0);
            bodyBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudGrid>(24);
                paperBuilder.AddComponentParameter(25, "Spacing", 2);
                paperBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    // Array order is render order: with four tiles per row, the first four entries
                    // fill the top row and the last four the second.
                    var tiles = new (string Title, string Url)[]
                    {
                        ("DSMs", "/dsms"),
                        ("DBMs", "/dbms"),
                        ("Dealers", "/dealers"),
                        ("Questionnaires", "/questionnaires"),
                        ("Evaluations", "/evaluations"),
                        ("Notifications", "/notifications"),
                        ("Reports", "/reports"),
                        ("Import Data", "/dealers/upload")
                    };

                    // Each pass reuses sequence numbers 27 to 32. That is valid because the
                    // numbers mark a source position, and the differ then pairs tiles by their
                    // order. Inserting an entry mid-table therefore updates every later tile in
                    // place rather than moving it.
                    foreach (var tile in tiles)
                    {
                        gridBuilder.OpenComponent<MudItem>(27);
                        // With xs at 3 of MudGrid's twelve columns, each tile takes a quarter of
                        // the row at every breakpoint, so the eight tiles form two rows of four.
                        gridBuilder.AddComponentParameter(28, "xs", 3);
                        // The lambda captures the foreach variable, which C# scopes per iteration,
                        // so each tile's fragment keeps its own title and URL rather than the last
                        // one.
                        gridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<DashboardTile>(30);
                            itemBuilder.AddComponentParameter(31, "Title", tile.Title);
                            itemBuilder.AddComponentParameter(32, "Url", tile.Url);
                            itemBuilder.CloseComponent();
                        }));
                        gridBuilder.CloseComponent();
                    }
                }));
                paperBuilder.CloseComponent();
            }));
            bodyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
