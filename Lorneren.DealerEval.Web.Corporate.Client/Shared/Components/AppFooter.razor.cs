using System;
using System.Net.Http;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

#pragma warning disable CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable. ONLY WARNED b/c MAUI doesn't implement nullable reference types

public class AppFooter : ComponentBase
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

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The border div is emitted as raw markup outside the MudPaper, so it sits above the
        // footer box rather than inside its padding.
        builder.AddMarkupContent(0, "<div class=\"lorneren-border-top-red md\"></div>\r\n");
        builder.OpenComponent<MudPaper>(1);
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "Square", true);
        builder.AddComponentParameter(4, "Class", "p-3 footer d-flex justify-space-between flex-grow-1 gap-4");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudImage>(6);
            content.AddComponentParameter(7, "Src", "/_content/Lorneren.DealerEval.Web.Shared/img/lorneren-banner-logo-red-on-white.png");
            content.AddComponentParameter(8, "Alt", "Lorneren");
            content.AddComponentParameter(9, "Width", (int?)200);
            content.CloseComponent();
            content.AddMarkupContent(10, "\r\n    ");
            content.OpenElement(11, "div");
            content.AddAttribute(12, "class", "align-self-center justify-content-center small");
            content.AddMarkupContent(13, "\r\n        © ");
            // The year is taken fresh from the local clock on every render, so the notice rolls
            // over on its own when the year changes.
            content.AddContent(14, DateTime.Now.ToLocalTime().Year);
            content.AddMarkupContent(15, " Northwind Traders, Inc\r\n    ");
            content.CloseElement();
            content.AddMarkupContent(16, "\r\n    <div style=\"width:200px;\"></div>");
        }));
        builder.CloseComponent();
    }
}
#pragma warning restore CS8618 // Non-nullable field must contain a value when exiting constructor. Consider adding the 'required' modifier or declaring as nullable.
