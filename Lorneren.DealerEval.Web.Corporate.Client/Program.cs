/*
 * Starts the corporate Blazor WebAssembly client. It mounts App at #app and HeadOutlet after the
 * head element. It then registers HTTP clients, logging, the client's own services, authorization,
 * MudBlazor, Fluxor, and the time, date and formatting helpers. Finally it builds the host and
 * runs it.
 */
using Fluxor;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Web.Corporate.Client.Authentication;
using Lorneren.DealerEval.Web.Corporate.Client.Common.Extensions;
using Lorneren.DealerEval.Web.Shared.Services;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;

namespace Lorneren.DealerEval.Web.Corporate.Client;

// In this namespace, not the global one, so that the server that hosts the client keeps the only global Program.
public class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebAssemblyHostBuilder.CreateDefault(args);
        builder.RootComponents.Add<App>("#app");
        builder.RootComponents.Add<HeadOutlet>("head::after");

        builder.Services.AddHttpClients(builder);
        builder.Services.AddSerilog(builder);
        builder.Services.AddLornerenDealerEvalWebCorporateClient();

        // AuthenticationStateProvider resolves to the scoped HostAuthenticationStateProvider, so
        // components and the authorization layer read one instance per scope. Resolving it throws
        // if nothing has registered that type.
        builder.Services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<HostAuthenticationStateProvider>());
        builder.Services.AddAuthorizationCore();

        builder.Services.AddMudServices();
        // Fluxor discovers its features, reducers and effects only in this assembly, so state
        // types placed in another assembly are not picked up.
        builder.Services.AddFluxor(options => options.ScanAssemblies(typeof(Program).Assembly));

        builder.Services.AddSingleton(TimeProvider.System);
        builder.Services.AddSingleton<IDateUtilities, DateUtilities>();
        builder.Services.AddSingleton<EvaluationStatusFormatter>();
        builder.Services.AddApplicationLayerMappingProfiles();
        builder.Services.AddScoped<IImageService, ImageService>();

        await builder.Build().RunAsync();
    }
}
