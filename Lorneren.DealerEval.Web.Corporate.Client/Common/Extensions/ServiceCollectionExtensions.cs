/*
 * Registers the client's HTTP clients and its Serilog logging, and both read the host environment
 * from the WebAssembly builder. AddHttpClients registers three things: a plain scoped HttpClient,
 * a named "Default" client that sends a JSON Accept header through XsrfHttpMessageHandler, and a
 * transient HttpClient created from "Default". The transient registration comes last, so it is the
 * one that resolving HttpClient returns. AddSerilog builds the global Serilog logger and then
 * swaps the logging providers.
 */
using System.Reflection;
using Lorneren.DealerEval.Application.Common.Logging;
using Lorneren.DealerEval.Web.Corporate.Client.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Serilog;
using Serilog.Events;
using Serilog.Exceptions;

namespace Lorneren.DealerEval.Web.Corporate.Client.Common.Extensions;

public static class ServiceCollectionExtensions
{
    // HttpClient config
    public static void AddHttpClients(this IServiceCollection services, WebAssemblyHostBuilder builder)
    {
        services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });

        // AddHttpMessageHandler resolves the handler from the container, so XsrfHttpMessageHandler
        // must be registered as a service.
        services.AddHttpClient("Default", (_, client) =>
        {
            client.BaseAddress = new Uri(builder.HostEnvironment.BaseAddress);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        })
        .AddHttpMessageHandler<XsrfHttpMessageHandler>(); // insert XSRF Protection

        // HttpClient for api calls, taken from the named "Default" client
        services.AddTransient(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("Default"));
    }

    public static void AddSerilog(this IServiceCollection services, WebAssemblyHostBuilder builder)
    {
        // Handle the Serilog self-logging
        Serilog.Debugging.SelfLog.Enable(Console.WriteLine);

        services.AddLogging(logging =>
        {
            // Development and DevelopmentRemote log from Information upward, and every other
            // environment logs only Warning and above.
            var levelSwitch = builder.HostEnvironment.Environment switch
            {
                "Development" or "DevelopmentRemote" => new Serilog.Core.LoggingLevelSwitch(LogEventLevel.Information),
                _ => new Serilog.Core.LoggingLevelSwitch(LogEventLevel.Warning)
            };

            // One switch sets the global minimum level and is also given to the HTTP sink as its
            // control switch. Events below that level never reach either sink, even though the
            // console sink is restricted only to Verbose. The "ingest" path is appended directly
            // to the base address with no separator added.
            Serilog.Log.Logger = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(levelSwitch)
                .Enrich.FromLogContext()
                .Enrich.WithExceptionDetails()
                .Enrich.WithProperty("InstanceId", Guid.NewGuid().ToString("n"))
                .Enrich.WithProperty("ApplicationName", "Lorneren.DealerEval.Web.Corporate.Client")

                .Enrich.WithProperty("AssemblyVersion",
                    typeof(Program).Assembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>()
                        ?.InformationalVersion)
                .Enrich.WithProperty("AssemblyVersion",
                    typeof(Program).Assembly.GetCustomAttribute<System.Reflection.AssemblyVersionAttribute>()?.Version)
                .Enrich.WithProperty("AssemblyFileVersion",
                    typeof(Program).Assembly.GetCustomAttribute<System.Reflection.AssemblyFileVersionAttribute>()
                        ?.Version)
                .Enrich.WithProperty("AssemblyInfoVersion",
                    typeof(Program).Assembly.GetCustomAttribute<System.Reflection.AssemblyInformationalVersionAttribute>()
                        ?.InformationalVersion)
                .WriteTo
                .BrowserHttp($"{builder.HostEnvironment.BaseAddress}ingest", controlLevelSwitch: levelSwitch)
                .WriteTo.BrowserConsole(restrictedToMinimumLevel: LogEventLevel.Verbose)
                .CreateLogger();

            // Clearing the providers first means only the providers that AddCustomSerilog adds
            // stay active.
            logging.ClearProviders();
            logging.AddCustomSerilog();
        });
    }
}
