/*
 * Registers the application layer's services and configuration sources. AddApplicationLayer binds
 * and validates the Auth0 options and uses their ApiUrl for a named "Auth0" HttpClient. It also
 * registers the system TimeProvider, the AutoMapper profiles, the MediatR handlers and the
 * FluentValidation validators found in this assembly. AddCustomAzureAppConfiguration adds Azure
 * App Configuration as a required configuration source with Key Vault references and
 * sentinel-driven refresh. Pipeline behaviors are registered through a separate method, because
 * AddApplicationLayer does not add them.
 */
using Lorneren.DealerEval.Application.Common.Validation;
using Lorneren.DealerEval.Application.Configuration;
using Azure.Identity;
using FluentValidation;
using MediatR;
using MediatR.NotificationPublishers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.AzureAppConfiguration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Serilog;

namespace Lorneren.DealerEval.Application.Common.Extensions;

public static class ServiceCollectionExtensions
{
    public static void AddApplicationLayer(this IServiceCollection services, IConfiguration configuration)
    {
        // The returned instance is read eagerly here because the HttpClient base address is needed
        // at registration time.
        var auth0Config = services.AddConfiguration<Auth0Configuration>(configuration, Auth0Configuration.SectionName);
        services.AddSingleton(TimeProvider.System);

        // AutoMapper
        services.AddApplicationLayerMappingProfiles();

        // MediatR
        services.AddMediatR(cfg =>
        {
            cfg.RegisterServicesFromAssemblies(typeof(ServiceCollectionExtensions).Assembly);
            // TaskWhenAllPublisher starts all handlers of a notification together and awaits them
            // as a group, rather than running them one after another.
            cfg.NotificationPublisher = new TaskWhenAllPublisher();
        });
        
        // Validation
        services.AddValidatorsFromAssembly(typeof(ServiceCollectionExtensions).Assembly);

        // Http Client
        services.AddHttpClient("Auth0", config => config.BaseAddress = new Uri(auth0Config.ApiUrl));
    }

    public static void AddApplicationLayerMappingProfiles(this IServiceCollection services)
    {
        services.AddAutoMapper(typeof(ServiceCollectionExtensions));
    }

    public static void AddCustomAzureAppConfiguration(this IConfigurationBuilder configurationBuilder,
        IConfiguration configuration)
    {
        configurationBuilder.AddAzureAppConfiguration(options =>
        {

            var credential = new DefaultAzureCredential();
            // The endpoint setting is required; if it is missing, the null passed to the Uri
            // constructor throws during startup.
            var endpoint = new Uri(configuration["AzureAppConfiguration:Endpoint"]!);
            var sentinelKeyName = configuration["AzureAppConfiguration:SentinelKeyName"] ?? "SentinelKey";
            var cacheExpirationMinutes = configuration["AzureAppConfiguration:CacheExpirationMinutes"] ?? "30";

            // Get the current environment from the environment variable
            var label = System.Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");

            Log.Information("Connecting to Azure App Configuration with label {Label}", label);

            // Keys with no label are loaded first and then keys labelled with the environment
            // name, so an environment-specific value overrides the unlabelled one for the same
            // key.
            options
                .Select("*", LabelFilter.Null)
                .Select("*", label)
                .Connect(endpoint, credential)
                .ConfigureKeyVault(kv => { kv.SetCredential(credential); })
                .ConfigureRefresh(refresh =>
                {
                    // Refresh the configuration when the sentinel key is updated
                    // The sentinel key will need to be updated every time there is a change that we need the API to reload
                    refresh.Register(sentinelKeyName, label, refreshAll: true)
                        .SetCacheExpiration(TimeSpan.FromMinutes(double.Parse(cacheExpirationMinutes)));
                });
        },optional: false); // Set optional to false to fail fast if the Azure App Configuration is not available :)
    }

    /// <summary>
    /// Registers options bound to the section with data-annotation validation, which runs when the
    /// options are resolved, and also returns an unvalidated copy bound right away.
    /// </summary>
    public static T AddConfiguration<T>(this IServiceCollection services, IConfiguration configuration, string sectionName)
        where T : class
    {
        var section = configuration.GetSection(sectionName);
        services.AddOptions<T>()
            .Bind(section)
            .ValidateDataAnnotations();

        // If the section is absent, Get returns null in spite of the null-forgiving operator.
        return section.Get<T>()!;
    }

    public static void AddPipelineBehaviors(this IServiceCollection services)
    {
        services.AddPipelineBehaviors(typeof(FluentValidationBehavior<,>));
    }

    /// <summary>
    /// Each type is registered as an open-generic transient IPipelineBehavior, and MediatR runs
    /// behaviors in the order they were registered.
    /// </summary>
    public static void AddPipelineBehaviors(this IServiceCollection services, params Type[] types)
    {
        foreach (var type in types)
        {
            services.AddTransient(typeof(IPipelineBehavior<,>), type);
        }
    }
}
