/*
 * Builds the application's page shell in code. Theme, popover, dialog and snackbar providers come
 * first, then a wide container that holds an app bar, a side drawer and the main content area. The
 * drawer's open state lives in one field: the app-bar button flips it, and the drawer writes it
 * back when it closes itself, so the two stay in sync across re-renders. The header menu, the
 * drawer toggle and the drawer render only for authenticated users, through the Authorized
 * wrapper. Page content renders inside an error boundary whose reference is captured, so the
 * boundary can be reset each time parameters arrive again.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using Lorneren.DealerEval.Web.Corporate.Client;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.Configuration;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Lorneren.DealerEval.Domain.Extensions;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using static Lorneren.DealerEval.Application.Features.Districts.Queries.SearchDistricts;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using FluentValidation;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
namespace Lorneren.DealerEval.Web.Corporate.Client.Shared;

public class MainLayout : LayoutComponentBase
{
    /// <summary>
    /// Starts true. The drawer itself is rendered only below the medium breakpoint and only for
    /// signed-in users, so the value has an effect only there.
    /// </summary>
    private bool _isDrawerOpen = true;
    /// <summary>
    /// Set by the reference capture in RenderMainContent once the boundary has rendered. It is null
    /// before that, which the null-conditional call in OnParametersSet allows for.
    /// </summary>
    private ErrorBoundary? _errorBoundary;

    [Inject] private TimeProvider TimeProvider { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;
    [Inject] private IDispatcher Dispatcher { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private HttpClient HttpClient { get; set; } = default!;
    [Inject] private AuthenticationStateProvider AuthState { get; set; } = default!;

    /// <summary>
    /// Wired to the icon button's click. The EventCallback is created with this as its receiver, so
    /// Blazor re-renders the layout afterwards and the new value reaches the drawer's Open
    /// parameter.
    /// </summary>
    private void DrawerToggle()
    {
        _isDrawerOpen = !_isDrawerOpen;
    }

    /// <summary>
    /// Layout parameters are set again when Body changes on navigation. Calling Recover here clears
    /// an error screen left by the previous page; without it, the fixed error message would keep
    /// replacing the content of every later page.
    /// </summary>
    protected override void OnParametersSet()
    {
        _errorBoundary?.Recover();
    }

    /// <summary>
    /// The providers are rendered before the layout so that dialogs, snackbars and popovers opened
    /// from any page have a host.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", Themes.DefaultTheme);
        builder.CloseComponent();

        builder.OpenComponent<MudPopoverProvider>(8);
        builder.CloseComponent();

        builder.OpenComponent<MudDialogProvider>(2);
        builder.CloseComponent();

        builder.OpenComponent<MudSnackbarProvider>(3);
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(4);
        builder.AddComponentParameter(5, "MaxWidth", MaxWidth.ExtraExtraLarge);
        builder.AddComponentParameter(6, "Class", "p-0");
        // Sequence numbers restart at 0 inside every nested RenderFragment, because each fragment
        // has its own frame sequence for render diffing.
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudLayout>(0);
            container.AddComponentParameter(1, "ChildContent", (RenderFragment)(layout =>
            {
                // These three helpers write into the same fragment, so their sequence numbers sit
                // in separate ranges (10s, 20s, 30s) and stay distinct from one another.
                RenderAppBar(layout);
                RenderDrawer(layout);
                RenderMainContent(layout);
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderAppBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAppBar>(10);
        builder.AddComponentParameter(11, "Elevation", 0);
        builder.AddComponentParameter(12, "Fixed", false);
        builder.AddComponentParameter(13, "Class", "p-2");
        builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(bar =>
        {
            bar.OpenComponent<MudLink>(0);
            bar.AddComponentParameter(1, "Href", "/");
            bar.AddComponentParameter(2, "Class", "header-logo");
            bar.AddComponentParameter(3, "title", "Home");
            bar.AddComponentParameter(4, "ChildContent", (RenderFragment)(link =>
            {
                link.OpenComponent<MudImage>(0);
                link.AddComponentParameter(1, "Src", "/_content/Lorneren.DealerEval.Web.Shared/img/logo-white.png");
                link.AddComponentParameter(2, "Alt", "Lorneren Dealer Evaluation System");
                link.AddComponentParameter(3, "Width", (int?)65);
                link.AddComponentParameter(4, "Height", (int?)65);
                link.CloseComponent();
            }));
            bar.CloseComponent();

            // MudHidden hides its content when the screen matches Breakpoint. The header menu and
            // access control therefore show only at medium width and up, and the toggle block
            // below covers smaller screens.
            bar.OpenComponent<MudHidden>(5);
            bar.AddComponentParameter(6, "Breakpoint", Breakpoint.SmAndDown);
            bar.AddComponentParameter(7, "ChildContent", Authorized(menu =>
            {
                menu.OpenComponent<HeaderMenu>(0);
                menu.CloseComponent();
                menu.OpenComponent<MudSpacer>(1);
                menu.CloseComponent();
                menu.OpenComponent<AccessControl>(2);
                menu.CloseComponent();
            }));
            bar.CloseComponent();

            bar.OpenComponent<MudHidden>(8);
            bar.AddComponentParameter(9, "Breakpoint", Breakpoint.MdAndUp);
            bar.AddComponentParameter(10, "ChildContent", Authorized(toggle =>
            {
                toggle.OpenComponent<MudSpacer>(0);
                toggle.CloseComponent();
                toggle.OpenComponent<MudIconButton>(1);
                toggle.AddComponentParameter(2, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>");
                toggle.AddComponentParameter(3, "Color", Color.Inherit);
                toggle.AddComponentParameter(4, "Edge", Edge.Start);
                toggle.AddComponentParameter(5, "Class", "m-3");
                // Passing this as the receiver makes the layout re-render after each click, so the
                // drawer sees the flipped value.
                toggle.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DrawerToggle));
                toggle.AddComponentParameter(7, "Size", Size.Large);
                toggle.CloseComponent();
            }));
            bar.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderDrawer(RenderTreeBuilder builder)
    {
        // Uses the same breakpoint as the toggle button, so the drawer and its button appear and
        // disappear together.
        builder.OpenComponent<MudHidden>(20);
        builder.AddComponentParameter(21, "Breakpoint", Breakpoint.MdAndUp);
        builder.AddComponentParameter(22, "ChildContent", Authorized(drawer =>
        {
            drawer.OpenComponent<MudDrawer>(0);
            drawer.AddComponentParameter(1, "Elevation", 2);
            drawer.AddComponentParameter(2, "Anchor", Anchor.End);
            drawer.AddComponentParameter(3, "Variant", DrawerVariant.Temporary);
            drawer.AddComponentParameter(4, "Open", _isDrawerOpen);
            // A temporary drawer can report that it closed itself, and this callback stores that.
            // Without it the field would stay true after such a close; the next click would flip
            // it to false, and the drawer would need a second click to reopen.
            drawer.AddComponentParameter(5, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => { _isDrawerOpen = open; }));
            drawer.AddComponentParameter(6, "ChildContent", (RenderFragment)(menu =>
            {
                menu.OpenComponent<NavMenu>(0);
                menu.CloseComponent();
            }));
            drawer.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderMainContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudMainContent>(30);
        builder.AddComponentParameter(31, "Class", "pt-4");
        builder.AddComponentParameter(32, "ChildContent", (RenderFragment)(main =>
        {
            // The boundary wraps only Body, so the app bar, drawer and footer stay visible when a
            // page throws.
            main.OpenComponent<ErrorBoundary>(0);
            main.AddComponentParameter(1, "ChildContent", (RenderFragment)(body => body.AddContent(0, Body)));
            // The exception argument is discarded, so every error shows the same fixed message.
            main.AddComponentParameter(2, "ErrorContent", (RenderFragment<Exception>)(_ => RenderErrorContent));
            // Runs after the boundary renders, keeping _errorBoundary pointed at the current
            // instance that OnParametersSet resets.
            main.AddComponentReferenceCapture(3, component => _errorBoundary = (ErrorBoundary)component);
            main.CloseComponent();

            main.OpenComponent<AppFooter>(4);
            main.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static because it reads no instance state. It draws an outlined card with a single heading
    /// line.
    /// </summary>
    private static void RenderErrorContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Elevation", 0);
        builder.AddComponentParameter(2, "Square", true);
        builder.AddComponentParameter(3, "Class", "p-4 paper-body");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenElement(0, "div");
            paper.AddAttribute(1, "class", "d-flex flex-column mud-width-full text-center");
            paper.AddAttribute(2, "b-mn962869rz");
            paper.OpenComponent<MudCard>(3);
            paper.AddComponentParameter(4, "Elevation", 0);
            paper.AddComponentParameter(5, "Square", true);
            paper.AddComponentParameter(6, "Outlined", true);
            paper.AddComponentParameter(7, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardContent>(0);
                card.AddComponentParameter(1, "Class", "p-5");
                card.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(0);
                    content.AddComponentParameter(1, "Typo", Typo.h6);
                    content.AddComponentParameter(2, "Color", Color.Primary);
                    content.AddComponentParameter(3, "Class", "page-title");
                    content.AddComponentParameter(4, "ChildContent", (RenderFragment)(text =>
                        text.AddContent(0, "Oops! Sorry about that. An unexpected error has occurred.")));
                    content.CloseComponent();
                }));
                card.CloseComponent();
            }));
            paper.CloseComponent();
            paper.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps content in an AuthorizeView that has only an Authorized fragment, so nothing renders
    /// for anonymous users. The AuthenticationState argument is ignored.
    /// </summary>
    private static RenderFragment Authorized(RenderFragment content) => builder =>
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddComponentParameter(1, "Authorized", (RenderFragment<AuthenticationState>)(_ => content));
        builder.CloseComponent();
    };
}
