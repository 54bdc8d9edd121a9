/*
 * Renders the start page at /start inside StartLayout. A greeting header shows the signed-in
 * user's full name and last login time, and a grid holds three business-unit tiles.
 * OnInitializedAsync reads the authentication state once and copies name, login time and allowed
 * business units into fields, and BuildRenderTree reads only those fields. AddBusinessUnitTile
 * emits each tile. The user's business-unit list decides which tiles are disabled, except the
 * power equipment tile, which is passed as disabled on every render.
 */
using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Security.Claims;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components.Authorization;


namespace Lorneren.DealerEval.Web.Corporate.Client.Pages;

[Authorize]
[Route("/start")]
[Layout(typeof(StartLayout))]
public class Start : ComponentBase
{
    /// <summary>
    /// OnInitializedAsync fills this from the user's claims; until then it is null, and AddContent
    /// renders it as empty text.
    /// </summary>
    private string _name = null!;
    /// <summary>
    /// This holds the default DateTime until initialization finishes, then the login time already
    /// converted to local time.
    /// </summary>
    private DateTime _lastLogin;
    /// <summary>
    /// It starts empty rather than null so that Contains in BuildRenderTree works on a render
    /// before the claims are read. An empty list marks both claim-driven tiles as disabled.
    /// </summary>
    private IList<string> _allowedBusinessUnits = new List<string>();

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

    protected override async Task OnInitializedAsync()
    {
        // If this await does not finish synchronously, Blazor renders once here. The page can then
        // briefly show an empty name, the default login time and every tile disabled, until the
        // render that follows completion.
        var authState = await AuthState.GetAuthenticationStateAsync();
        _name = authState.User.GetFullName();
        // ToLocalTime converts a Utc or Unspecified value from UTC into the process's local zone
        // and returns a Local value unchanged.
        _lastLogin = authState.User.GetLastLoginDate().ToLocalTime();
        _allowedBusinessUnits = authState.User.GetBusinessUnits();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "Start | ");
            titleBuilder.AddContent(3, "Lorneren Dealer Evaluation");
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(5);
        builder.AddComponentParameter(6, "Elevation", 0);
        builder.AddComponentParameter(7, "Square", true);
        builder.AddComponentParameter(8, "Class", "p-4 paper-border-bottom");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenElement(10, "div");
            headerBuilder.AddAttribute(11, "class", "d-flex align-items-center justify-content-between");
            headerBuilder.OpenElement(12, "div");

            headerBuilder.OpenComponent<MudText>(13);
            headerBuilder.AddComponentParameter(14, "Typo", Typo.h6);
            headerBuilder.AddComponentParameter(15, "Color", Color.Primary);
            headerBuilder.AddComponentParameter(16, "Class", "page-title");
            headerBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(18, "Dealer Evaluation Tool Home");
            }));
            headerBuilder.CloseComponent();

            headerBuilder.OpenElement(20, "div");
            headerBuilder.AddAttribute(21, "class", "page-title-subtext");
            headerBuilder.AddAttribute(22, "style");
            headerBuilder.OpenElement(23, "span");
            headerBuilder.AddAttribute(24, "style", "font-weight: bold;font-size: 1rem;");
            headerBuilder.AddContent(25, _name);
            headerBuilder.CloseElement();
            headerBuilder.OpenElement(27, "span");
            headerBuilder.AddAttribute(28, "class", "ml-2");
            headerBuilder.AddContent(29, "Last Login: ");
            // The pattern gives the abbreviated month, an unpadded day, a four-digit year and a
            // 12-hour clock with an AM/PM marker, using the current culture's names.
            headerBuilder.AddContent(30, _lastLogin.ToString("MMM d, yyyy h:mm tt"));
            headerBuilder.CloseElement();
            headerBuilder.CloseElement();

            headerBuilder.CloseElement();
            headerBuilder.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudPaper>(32);
        builder.AddComponentParameter(33, "Elevation", 0);
        builder.AddComponentParameter(34, "Square", true);
        builder.AddComponentParameter(35, "Outlined", false);
        builder.AddComponentParameter(36, "Class", "mt-1 p-4 paper-body");
        builder.AddAttribute(37, "ChildContent", (RenderFragment)(bodyBuilder =>
        {
            bodyBuilder.OpenComponent<MudPaper>(38);
            bodyBuilder.AddComponentParameter(39, "Class", "d-flex align-start flex-grow-1 gap-4");
            bodyBuilder.AddComponentParameter(40, "Elevation", 0);
            bodyBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(paperBuilder =>
            {
                paperBuilder.OpenComponent<MudGrid>(42);
                paperBuilder.AddComponentParameter(43, "Spacing", 2);
                paperBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    // Disabled is the negation of membership, so a unit is enabled only when its
                    // Name appears in the list read from the claims.
                    AddBusinessUnitTile(gridBuilder, BusinessUnits.Powersports,
                        "/_content/Lorneren.DealerEval.Web.Shared/img/powersports.jpg",
                        !_allowedBusinessUnits.Contains(BusinessUnits.Powersports.Name));
                    AddBusinessUnitTile(gridBuilder, BusinessUnits.Marine,
                        "/_content/Lorneren.DealerEval.Web.Shared/img/marine.jpg",
                        !_allowedBusinessUnits.Contains(BusinessUnits.Marine.Name));
                    // This tile is passed true outright, so it is disabled for every user whatever
                    // business units they hold.
                    AddBusinessUnitTile(gridBuilder, BusinessUnits.PowerEquipment,
                        "/_content/Lorneren.DealerEval.Web.Shared/img/powerequipment.jpg",
                        true);
                }));
                paperBuilder.CloseComponent();
            }));
            bodyBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps one BusinessUnitTile in a grid item. The method is static and each of the three calls
    /// reuses sequence numbers 45 to 52, so the differ tells the items apart only by order, and the
    /// call order above fixes tile positions. With xs 12 and sm 4, each tile takes the full width
    /// on the smallest screens and a third of the row from the small breakpoint up, so the three
    /// tiles share one row there.
    /// </summary>
    private static void AddBusinessUnitTile(RenderTreeBuilder gridBuilder, BusinessUnits businessUnit, string imageUrl, bool disabled)
    {
        gridBuilder.OpenComponent<MudItem>(45);
        gridBuilder.AddComponentParameter(46, "xs", 12);
        gridBuilder.AddComponentParameter(47, "sm", 4);
        gridBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<BusinessUnitTile>(49);
            itemBuilder.AddComponentParameter(50, "BusinessUnit", businessUnit);
            itemBuilder.AddComponentParameter(51, "ImageUrl", imageUrl);
            itemBuilder.AddComponentParameter(52, "Disabled", disabled);
            itemBuilder.CloseComponent();
        }));
        gridBuilder.CloseComponent();
    }
}
