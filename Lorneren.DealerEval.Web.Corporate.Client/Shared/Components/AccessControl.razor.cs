/*
 * Renders a sign-in control that uses an AuthorizeView to pick one of two fragments from the
 * current authentication state. A signed-in user sees a drop-down menu labelled with their first
 * name, and its single item leaves through the server logout endpoint. An anonymous user sees a
 * Login button whose click handler moves the client router to the dashboard. All markup is built
 * by hand in BuildRenderTree.
 */
using Lorneren.DealerEval.Application.Common.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Net.Http;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

#pragma warning disable CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable. ONLY WARNED b/c MAUI doesn't implement nullable reference types

public class AccessControl : ComponentBase
{
    [Inject]
    private TimeProvider TimeProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; }

    [Inject]
    private Fluxor.IDispatcher Dispatcher { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthState { get; set; }

    /// <summary>
    /// Sequence numbers are literal constants, one per call site, so Blazor's diff can match frames
    /// across renders. A new call gets a fresh number; the existing calls are not renumbered by
    /// position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenComponent<AuthorizeView>(1);
        // The Authorized fragment receives the AuthenticationState as its context, and that is
        // where the user's claims for the menu label come from.
        builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => menuBuilder =>
        {
            menuBuilder.OpenComponent<MudMenu>(3);
            menuBuilder.AddComponentParameter(4, "EndIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>");
            // GetFirstName may return null, so the label falls back to an empty string instead of
            // passing null to the menu.
            menuBuilder.AddComponentParameter(5, "Label", context.User.GetFirstName() ?? "");
            menuBuilder.AddComponentParameter(6, "AnchorOrigin", Origin.BottomRight);
            menuBuilder.AddComponentParameter(7, "TransformOrigin", Origin.TopRight);
            menuBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudMenuItem>(9);
                itemBuilder.AddComponentParameter(10, "Href", "/api/authorization/account/logout");
                itemBuilder.AddComponentParameter(11, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 7l-1.41 1.41L18.17 11H8v2h10.17l-2.58 2.58L17 17l5-5zM4 5h8V3H4c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h8v-2H4V5z\"/>");
                // ForceLoad makes the browser send a full request to the logout URL instead of
                // routing on the client, so the server endpoint actually runs. Without it, the
                // router would look for a client page at that path.
                itemBuilder.AddComponentParameter(12, "ForceLoad", true);
                itemBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
                {
                    textBuilder.AddMarkupContent(14, "\r\n                    Log Out\r\n                ");
                }));
                itemBuilder.CloseComponent();
            }));
            menuBuilder.CloseComponent();
        }));
        builder.AddAttribute(15, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => buttonBuilder =>
        {
            buttonBuilder.OpenComponent<MudButton>(16);
            buttonBuilder.AddComponentParameter(17, "StartIcon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M11,7L9.6,8.4l2.6,2.6H2v2h10.2l-2.6,2.6L11,17l5-5L11,7z M20,19h-8v2h8c1.1,0,2-0.9,2-2V5c0-1.1-0.9-2-2-2h-8v2h8V19z\"/></g>");
            // The callback is created against this component, so Blazor re-renders it after Login
            // runs.
            buttonBuilder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Login));
            buttonBuilder.AddComponentParameter(19, "Color", Color.Inherit);
            buttonBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(21, "Login");
            }));
            buttonBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void Login(MouseEventArgs args)
    {
        // forceLoad false keeps the move inside the client router, and replace false adds a
        // history entry, so Back returns to the current page.
        NavigationManager.NavigateTo("/dashboard", false, false);
    }
}
#pragma warning restore CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable.
