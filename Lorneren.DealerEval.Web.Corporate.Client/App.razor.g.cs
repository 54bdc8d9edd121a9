#pragma warning disable 1591

using System;
using System.Net.Http;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client
{
    /// <summary>
    /// Root component that sets up the store, the authentication state and the router.
    /// </summary>
    public class App : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Fluxor.Blazor.Web.StoreInitializer>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n\r\n");
            __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.CascadingAuthenticationState>(2);
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.Router>(4);
                __builder2.AddComponentParameter(5, "AppAssembly", typeof(global::Lorneren.DealerEval.Web.Corporate.Client.App).Assembly);
                __builder2.AddAttribute(6, "Found", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.RouteData>)((routeData) => (__builder3) => {
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeRouteView>(7);
                    __builder3.AddComponentParameter(8, "RouteData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.RouteData>(routeData));
                    __builder3.AddComponentParameter(9, "DefaultLayout", typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Shared.LoadingLayout));
                    __builder3.AddAttribute(10, "Authorizing", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Lorneren.DealerEval.Web.Shared.Components.Loading>(11);
                        __builder4.AddComponentParameter(12, "LoadingText", "Authorizing...");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(13, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder4) => {
                        if (context.User.Identity?.IsAuthenticated != true)
                        {
                            __builder4.OpenComponent<global::Lorneren.DealerEval.Web.Corporate.Client.Shared.Components.RedirectToLogin>(14);
                            __builder4.CloseComponent();
                        }
                        else
                        {
                        __builder4.OpenComponent<global::Microsoft.AspNetCore.Components.LayoutView>(15);
                        __builder4.AddComponentParameter(16, "Layout", typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Shared.MainLayout));
                        __builder4.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudPaper>(18);
                            __builder5.AddComponentParameter(19, "Elevation", (int)(0));
                            __builder5.AddComponentParameter(20, "Square", (bool)(true));
                            __builder5.AddComponentParameter(21, "Class", "mt-1 p-4 paper-body");
                            __builder5.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenElement(23, "div");
                                __builder6.AddAttribute(24, "class", "d-flex flex-column mud-width-full text-center");
                                __builder6.OpenComponent<global::MudBlazor.MudCard>(25);
                                __builder6.AddComponentParameter(26, "Elevation", (int)(0));
                                __builder6.AddComponentParameter(27, "Square", (bool)(true));
                                __builder6.AddComponentParameter(28, "Outlined", (bool)(true));
                                __builder6.AddAttribute(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::MudBlazor.MudCardContent>(30);
                                    __builder7.AddComponentParameter(31, "Class", "p-5");
                                    __builder7.AddAttribute(32, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.OpenComponent<global::MudBlazor.MudText>(33);
                                        __builder8.AddComponentParameter(34, "Typo", (global::MudBlazor.Typo)(global::MudBlazor.Typo.h6));
                                        __builder8.AddComponentParameter(35, "Color", (global::MudBlazor.Color)(global::MudBlazor.Color.Primary));
                                        __builder8.AddComponentParameter(36, "Class", "page-title");
                                        __builder8.AddAttribute(37, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                            __builder9.AddMarkupContent(38, "\r\n                                                    You are not authorized to access this resource.\r\n                                                ");
                                        }
                                        ));
                                        __builder8.CloseComponent();
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.CloseElement();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(39, "NotFound", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Web.PageTitle>(40);
                    __builder3.AddAttribute(41, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(42, "Not Found | ");
                        __builder4.AddContent(43, "Lorneren Dealer Evaluation");
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(44, "\r\n            ");
                    __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.LayoutView>(45);
                    __builder3.AddComponentParameter(46, "Layout", typeof(global::Lorneren.DealerEval.Web.Corporate.Client.Shared.MainLayout));
                    __builder3.AddAttribute(47, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudPaper>(48);
                        __builder4.AddComponentParameter(49, "Elevation", (int)(0));
                        __builder4.AddComponentParameter(50, "Square", (bool)(true));
                        __builder4.AddComponentParameter(51, "Class", "mt-1 p-4 paper-body");
                        __builder4.AddAttribute(52, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(53, "div");
                            __builder5.AddAttribute(54, "class", "d-flex flex-column mud-width-full text-center");
                            __builder5.OpenComponent<global::MudBlazor.MudCard>(55);
                            __builder5.AddComponentParameter(56, "Elevation", (int)(0));
                            __builder5.AddComponentParameter(57, "Square", (bool)(true));
                            __builder5.AddComponentParameter(58, "Outlined", (bool)(true));
                            __builder5.AddAttribute(59, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::MudBlazor.MudCardContent>(60);
                                __builder6.AddComponentParameter(61, "Class", "p-5");
                                __builder6.AddAttribute(62, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::MudBlazor.MudText>(63);
                                    __builder7.AddComponentParameter(64, "Typo", (global::MudBlazor.Typo)(global::MudBlazor.Typo.h6));
                                    __builder7.AddComponentParameter(65, "Color", (global::MudBlazor.Color)(global::MudBlazor.Color.Error));
                                    __builder7.AddComponentParameter(66, "Class", "page-title");
                                    __builder7.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddMarkupContent(68, "\r\n                                    Oops! Page not found.\r\n                                ");
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }

        #pragma warning disable 1998
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private TimeProvider TimeProvider { get; set; } = default!;
        #pragma warning restore 1998
#nullable restore
        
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

#nullable disable
    }
}
#pragma warning restore 1591
