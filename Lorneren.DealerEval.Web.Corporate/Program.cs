using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Web.Corporate.Api;
using Lorneren.DealerEval.Web.Corporate.Data;
using Lorneren.DealerEval.Web.Corporate.Data.Repositories;
using Lorneren.DealerEval.Web.Corporate.Endpoints;
using Lorneren.DealerEval.Web.Corporate.Identity;
using Lorneren.DealerEval.Web.Corporate.Services;
using Lorneren.DealerEval.Web.Corporate.Utilities;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Serilog;
using Serilog.AspNetCore.Ingestion;

var builder = WebApplication.CreateBuilder(args);
// Serve the client's files (wwwroot, _framework) from the build output in any environment, not only Development.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddSerilog(logger => logger.ReadFrom.Configuration(builder.Configuration).WriteTo.Console());

// Application layer. AddCustomAzureAppConfiguration is not called: there is no Azure here.
builder.Services.AddApplicationLayer(builder.Configuration);
builder.Services.AddLornerenDealerEvalApplication();
builder.Services.AddHttpContextAccessor();

// Database: SQLite, the file named by ConnectionStrings:DealerEval (a relative path is taken from the content root).
builder.Services.AddSingleton<SqliteFunctionsInterceptor>();
// The options lambda runs whenever a context is configured, reading the connection string and
// content root from the provider. The interceptor is one singleton shared by every context.
builder.Services.AddDbContext<DealerEvalServerContext>((services, options) =>
{
    var connection = new SqliteConnectionStringBuilder(services.GetRequiredService<IConfiguration>().GetConnectionString("DealerEval"));
    // Path.Combine keeps a rooted DataSource unchanged and prefixes a relative one: with content
    // root /srv/app, "dealereval.db" becomes "/srv/app/dealereval.db".
    connection.DataSource = Path.Combine(services.GetRequiredService<IHostEnvironment>().ContentRootPath, connection.DataSource);
    // Queries default to no tracking, so code that changes entities must ask for AsTracking before
    // saving. The schema warning is silenced because SQLite has no schemas.
    options.UseSqlite(connection.ToString())
        .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking)
        .ConfigureWarnings(warnings => warnings.Ignore(SqliteEventId.SchemaConfiguredWarning))
        .AddInterceptors(services.GetRequiredService<SqliteFunctionsInterceptor>());
});

// Repositories (Data/Repositories)
builder.Services.AddScoped(typeof(IRepository<>), typeof(Repository<>));
builder.Services.AddScoped<IUserAccountRepository, UserAccountRepository>();
builder.Services.AddScoped<IDealerRepository, DealerRepository>();
builder.Services.AddScoped<IEvaluationRepository, EvaluationRepository>();
builder.Services.AddScoped<IEvaluationUploadRepository, EvaluationUploadRepository>();
builder.Services.AddScoped<IQuestionnaireRepository, QuestionnaireRepository>();
builder.Services.AddScoped<INotificationsRepository, NotificationsRepository>();
builder.Services.AddSingleton<ICsvProcessor, CsvProcessor>(); // CSV files on CsvHelper (Services/CsvProcessor.cs)

// Outside services and their stand-ins (one line each)
builder.Services.AddSingleton<IPdfProcessor, PdfProcessor>(); // GemBox stand-in: stubs/GemBox (headless chromium)
builder.Services.AddConfiguration<AzureBlobStorageConfiguration>(builder.Configuration, AzureBlobStorageConfiguration.SectionName);
builder.Services.AddConfiguration<AzureServiceBusConfiguration>(builder.Configuration, AzureServiceBusConfiguration.SectionName);
builder.Services.AddSingleton<IBlobStorageService, BlobStorageService>(); // Azure.Storage.Blobs, at Azurite (Services/BlobStorageService.cs)
// One InProcessServiceBus instance answers both its own type and IServiceBusService, so resolving
// either gives the same object.
builder.Services.AddSingleton<InProcessServiceBus>().AddSingleton<IServiceBusService>(s => s.GetRequiredService<InProcessServiceBus>()); // Service Bus stand-in: stubs/ServiceBus
builder.Services.AddHostedService<ServiceBusMessageConsumer>(); // the queue's worker (Services/ServiceBusMessageConsumer.cs)
builder.Services.AddSingleton<IAuth0Service, InMemoryAuth0Service>(); // Auth0 Management API stand-in: stubs/Auth0

// Sign-in: a cookie (the API answers 401/403 instead of redirecting); antiforgery header X-XSRF-TOKEN.
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
    .AddCookie(options =>
    {
        options.LoginPath = AccountSignIn.LoginPath;
        options.LogoutPath = AccountSignIn.LogoutPath;
        options.Events.OnRedirectToLogin = context => RedirectOrStatus(context, StatusCodes.Status401Unauthorized);
        options.Events.OnRedirectToAccessDenied = context => RedirectOrStatus(context, StatusCodes.Status403Forbidden);
    });
builder.Services.AddAuthorization();
builder.Services.AddAntiforgery(options => options.HeaderName = ApiAntiforgeryMiddleware.HeaderName);

var app = builder.Build();

// Runs before any request is served. If the SQL script fails, the initializer deletes the new
// database and rethrows, which stops startup.
app.Services.EnsureDealerEvalDatabase();

// First in the pipeline, so every later middleware and endpoint runs inside it.
app.UseMiddleware<ApiExceptionMiddleware>();
app.UseSerilogIngestion();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
// Routing must precede authorization and ApiAntiforgeryMiddleware, which reads the chosen
// endpoint's metadata to honour DisableAntiforgery. Without it, GetEndpoint() is null and every
// unsafe /api call is validated.
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.UseMiddleware<ApiAntiforgeryMiddleware>();

// The API: one line per area (Endpoints/<Area>Endpoints.cs)
app.MapIdentityEndpoints();
app.MapZoneEndpoints();
app.MapDealerEndpoints();
app.MapEvaluationEndpoints();
app.MapReportEndpoints();
app.MapQuestionnaireEndpoints();
app.MapNotificationEndpoints();
app.MapUploadEndpoints();

// Paths that match no file or endpoint get index.html, so a refresh or deep link on a client route
// loads the app.
app.MapFallbackToFile("index.html");

app.Run();

// Under /api it sets only the status code: an unsigned GET /api/user gets 401 with no Location
// header. Any other path is redirected to RedirectUri, the login or access-denied page.
static Task RedirectOrStatus(Microsoft.AspNetCore.Authentication.RedirectContext<CookieAuthenticationOptions> context, int statusCode)
{
    if (context.Request.Path.StartsWithSegments("/api"))
    {
        context.Response.StatusCode = statusCode;
    }
    else
    {
        context.Response.Redirect(context.RedirectUri);
    }

    return Task.CompletedTask;
}

public partial class Program;
