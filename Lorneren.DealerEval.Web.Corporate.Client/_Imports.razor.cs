/*
 * Declares a component that renders nothing, alongside imports for the client's state, services,
 * report models, validation and UI libraries. It asks the injector for the same eight services the
 * main layout uses. These are set on each instance when it is created, before any rendering. They
 * are private, so nothing outside the class reads them.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using Lorneren.DealerEval.Web.Corporate.Client;
using Lorneren.DealerEval.Web.Corporate.Client.Shared;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Corporate.Client.Configuration;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Domain.Extensions;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using static Lorneren.DealerEval.Application.Features.Districts.Queries.SearchDistricts;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using FluentValidation;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Fluxor;
using MudBlazor;
namespace Lorneren.DealerEval.Web.Corporate.Client;

public class _Imports : ComponentBase
{
    #pragma warning disable 1998
    /// <summary>
    /// The render method adds no frames, so placing this component on a page produces no markup.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
    }
    #pragma warning restore 1998
/// <summary>
/// Each injected service must be registered in the container, and creating the component throws if
/// one is missing. The default! initializer only satisfies nullable analysis, because the injector
/// replaces the value before first use.
/// </summary>
[global::Microsoft.AspNetCore.Components.InjectAttribute] private System.TimeProvider TimeProvider { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private NavigationManager NavigationManager { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private ISnackbar Snackbar { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private IJSRuntime JSRuntime { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private IDispatcher Dispatcher { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private IDialogService DialogService { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private HttpClient HttpClient { get; set; } = default!;
[global::Microsoft.AspNetCore.Components.InjectAttribute] private AuthenticationStateProvider AuthState { get; set; } = default!;
}
