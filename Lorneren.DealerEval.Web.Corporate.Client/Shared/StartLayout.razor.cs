/*
 * Main application layout: it renders the MudBlazor theme, popover, dialog and snackbar providers,
 * then a layout with an app bar, a temporary navigation drawer and a main content area holding the
 * page body and footer. The field _isDrawerOpen is the single drawer state, flipped by the
 * small-screen menu button through DrawerToggle and written back by the drawer itself through
 * OpenChanged. The page body sits inside an ErrorBoundary whose reference is captured during
 * rendering and reset in OnParametersSet, so a failed page can recover when the layout receives a
 * new body. The AccessControl component appears only for authorized users, inline on wider screens
 * and in the drawer on narrow ones.
 */
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.Configuration;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared
{
    public class StartLayout : LayoutComponentBase
    {
        /// <summary>
        /// Inline SVG path markup, used as the Icon of the small-screen menu button in
        /// RenderAppBar.
        /// </summary>
        private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";

        [Inject] private TimeProvider TimeProvider { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        [Inject] private IDispatcher Dispatcher { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private AuthenticationStateProvider AuthState { get; set; }

        /// <summary>
        /// Starts false so the drawer is closed on first render; it is read when building the
        /// drawer and changed only by DrawerToggle and the drawer's OpenChanged callback.
        /// </summary>
        private bool _isDrawerOpen = false;
        /// <summary>
        /// Filled by the reference capture in RenderMainContent; stays null until that
        /// ErrorBoundary has rendered once.
        /// </summary>
        private ErrorBoundary _errorBoundary;

        /// <summary>
        /// Only flips the flag; the re-render that passes the new value to MudDrawer's Open comes
        /// from the EventCallback that invokes this method.
        /// </summary>
        private void DrawerToggle()
        {
            _isDrawerOpen = !_isDrawerOpen;
        }

        /// <summary>
        /// Runs whenever the layout gets new parameters, such as a new Body after navigation;
        /// Recover clears a caught error so the boundary renders the new page instead of the error
        /// content. The null check covers the first call, which happens before any render has
        /// captured the boundary.
        /// </summary>
        protected override void OnParametersSet()
        {
            _errorBoundary?.Recover();
        }

        /// <summary>
        /// Sequence numbers must stay unique within each fragment; the helpers use their own ranges
        /// (13–51 for the app bar, 53–59 and 82–84 for the main content), so their frames do not
        /// collide with the drawer's 86–92 inside the same layout fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudThemeProvider>(0);
            builder.AddComponentParameter(1, "Theme", Themes.DefaultTheme);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n");
            builder.OpenComponent<MudPopoverProvider>(85);
            builder.CloseComponent();
            // MudDialogProvider is what lets pages under this layout open dialogs through the
            // dialog service.
            builder.OpenComponent<MudDialogProvider>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n");
            builder.OpenComponent<MudSnackbarProvider>(5);
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n\r\n");
            builder.OpenComponent<MudContainer>(7);
            builder.AddComponentParameter(8, "MaxWidth", MaxWidth.ExtraLarge);
            builder.AddComponentParameter(9, "Class", "p-0");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudLayout>(11);
                container.AddAttribute(12, "ChildContent", (RenderFragment)(layout =>
                {
                    // Called with the layout fragment's builder so the app bar's frames are
                    // emitted inline, before the drawer, rather than as a separate component.
                    RenderAppBar(layout);
                    layout.OpenComponent<MudDrawer>(86);
                    layout.AddComponentParameter(87, "Open", _isDrawerOpen);
                    // The drawer reports its own state changes here, for example when the
                    // temporary drawer is dismissed, so _isDrawerOpen stays in step and the next
                    // DrawerToggle flips from the real state.
                    layout.AddComponentParameter(88, "OpenChanged", EventCallback.Factory.Create<bool>(this, open => _isDrawerOpen = open));
                    layout.AddComponentParameter(89, "Variant", DrawerVariant.Temporary);
                    layout.AddAttribute(90, "ChildContent", (RenderFragment)(drawer =>
                    {
                        // Only the Authorized fragment is given, so signed-out users get an empty
                        // drawer.
                        drawer.OpenComponent<AuthorizeView>(91);
                        drawer.AddAttribute(92, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                        {
                            authorized.OpenComponent<AccessControl>(93);
                            authorized.CloseComponent();
                        }));
                        drawer.CloseComponent();
                    }));
                    layout.CloseComponent();
                    layout.AddMarkupContent(52, "\r\n        ");
                    RenderMainContent(layout);
                }));
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a flat, non-fixed app bar with a home logo link and two MudHidden blocks that
        /// split by screen width: at medium and up, AccessControl sits inline; at small and down, a
        /// menu button toggles the drawer that holds the same AccessControl.
        /// </summary>
        private void RenderAppBar(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudAppBar>(13);
            builder.AddComponentParameter(14, "Elevation", 0);
            builder.AddComponentParameter(15, "Fixed", false);
            builder.AddComponentParameter(16, "Class", "p-2");
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(appBar =>
            {
                appBar.OpenComponent<MudLink>(18);
                appBar.AddComponentParameter(19, "Href", "/");
                appBar.AddComponentParameter(20, "Class", "header-logo");
                appBar.AddComponentParameter(21, "title", "Home");
                appBar.AddAttribute(22, "ChildContent", (RenderFragment)(link =>
                {
                    link.OpenComponent<MudImage>(23);
                    link.AddComponentParameter(24, "Src", "/_content/Lorneren.DealerEval.Web.Shared/img/logo-white.png");
                    link.AddComponentParameter(25, "Alt", "Lorneren Demo Management System");
                    link.AddComponentParameter(26, "Width", (int?)65);
                    link.AddComponentParameter(27, "Height", (int?)65);
                    link.CloseComponent();
                }));
                appBar.CloseComponent();
                appBar.AddMarkupContent(28, "\r\n            ");

                appBar.OpenComponent<MudHidden>(29);
                // Hidden at small and down, so this branch is what wider screens see.
                appBar.AddComponentParameter(30, "Breakpoint", Breakpoint.SmAndDown);
                appBar.AddAttribute(31, "ChildContent", (RenderFragment)(hidden =>
                {
                    hidden.OpenComponent<AuthorizeView>(32);
                    hidden.AddAttribute(33, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                    {
                        authorized.OpenComponent<MudSpacer>(34);
                        authorized.CloseComponent();
                        authorized.AddMarkupContent(35, "\r\n                        ");
                        authorized.OpenComponent<AccessControl>(36);
                        authorized.CloseComponent();
                    }));
                    hidden.CloseComponent();
                }));
                appBar.CloseComponent();
                appBar.AddMarkupContent(37, "\r\n            ");

                appBar.OpenComponent<MudHidden>(38);
                // Hidden at medium and up, so only narrow screens get the drawer button.
                appBar.AddComponentParameter(39, "Breakpoint", Breakpoint.MdAndUp);
                appBar.AddAttribute(40, "ChildContent", (RenderFragment)(hidden =>
                {
                    hidden.OpenComponent<AuthorizeView>(41);
                    hidden.AddAttribute(42, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
                    {
                        authorized.OpenComponent<MudSpacer>(43);
                        authorized.CloseComponent();
                        authorized.AddMarkupContent(44, "\r\n                        ");
                        authorized.OpenComponent<MudIconButton>(45);
                        authorized.AddComponentParameter(46, "Icon", MenuIcon);
                        authorized.AddComponentParameter(47, "Color", Color.Inherit);
                        authorized.AddComponentParameter(48, "Edge", Edge.Start);
                        authorized.AddComponentParameter(49, "Class", "m-3");
                        authorized.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DrawerToggle));
                        authorized.AddComponentParameter(51, "Size", Size.Large);
                        authorized.CloseComponent();
                    }));
                    hidden.CloseComponent();
                }));
                appBar.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Only Body sits inside the ErrorBoundary; AppFooter follows it outside, so the footer
        /// still shows when the page fails.
        /// </summary>
        private void RenderMainContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMainContent>(53);
            builder.AddComponentParameter(54, "Class", "pt-4");
            builder.AddAttribute(55, "ChildContent", (RenderFragment)(main =>
            {
                main.OpenComponent<ErrorBoundary>(56);
                main.AddAttribute(57, "ChildContent", (RenderFragment)(content => content.AddContent(58, Body)));
                // The exception is discarded, and RenderErrorContent draws one fixed message for
                // every failure.
                main.AddAttribute(59, "ErrorContent", (RenderFragment<Exception>)(context => RenderErrorContent));
                // Stores the rendered boundary so OnParametersSet can call Recover on it later.
                main.AddComponentReferenceCapture(82, value => _errorBoundary = (ErrorBoundary)value);
                main.CloseComponent();
                main.AddMarkupContent(83, "\r\n            ");
                main.OpenComponent<AppFooter>(84);
                main.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Error view shown by the boundary: a flat, square paper containing an outlined card with
        /// a single primary-colored heading of fixed text.
        /// </summary>
        private void RenderErrorContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(60);
            builder.AddComponentParameter(61, "Elevation", 0);
            builder.AddComponentParameter(62, "Square", true);
            builder.AddComponentParameter(63, "Class", "p-4 paper-body");
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenElement(65, "div");
                paper.AddAttribute(66, "class", "d-flex flex-column mud-width-full text-center");
                paper.AddAttribute(67, "b-12su5s33js");
                paper.OpenComponent<MudCard>(68);
                paper.AddComponentParameter(69, "Elevation", 0);
                paper.AddComponentParameter(70, "Square", true);
                paper.AddComponentParameter(71, "Outlined", true);
                paper.AddAttribute(72, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MudCardContent>(73);
                    card.AddComponentParameter(74, "Class", "p-5");
                    card.AddAttribute(75, "ChildContent", (RenderFragment)(cardContent =>
                    {
                        cardContent.OpenComponent<MudText>(76);
                        cardContent.AddComponentParameter(77, "Typo", Typo.h6);
                        cardContent.AddComponentParameter(78, "Color", Color.Primary);
                        cardContent.AddComponentParameter(79, "Class", "page-title");
                        cardContent.AddAttribute(80, "ChildContent", (RenderFragment)(text =>
                            text.AddMarkupContent(81, "\r\n                                        Oops! Sorry about that. An unexpected error has occurred.\r\n                                    ")));
                        cardContent.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                paper.CloseComponent();
                paper.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
