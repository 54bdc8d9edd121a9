using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Web.Corporate.Api;
using Lorneren.DealerEval.Web.Corporate.Data;
using Lorneren.DealerEval.Web.Corporate.Data.Repositories;
using Lorneren.DealerEval.Web.Corporate.Endpoints;
using Lorneren.DealerEval.Web.Corporate.Identity;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Serilog;
using Serilog.AspNetCore.Ingestion;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddSerilog(logger => logger.ReadFrom.Configuration(builder.Configuration).WriteTo.Console());

// Application layer (folder 004). AddCustomAzureAppConfiguration is not called: there is no Azure here.
builder.Services.AddApplicationLayer(builder.Configuration);
builder.Services.AddLornerenDealerEvalApplication();
builder.Services.AddHttpContextAccessor();

// Database: SQLite, the file named by ConnectionStrings:DealerEval (a relative path is taken from the content root).
builder.Services.AddSingleton<SqliteFunctionsInterceptor>();
builder.Services.AddDbContext<DealerEvalServerContext>((services, options) =>
{
    var connection = new SqliteConnectionStringBuilder(services.GetRequiredService<IConfiguration>().GetConnectionString("DealerEval"));
    connection.DataSource = Path.Combine(services.GetRequiredService<IHostEnvironment>().ContentRootPath, connection.DataSource);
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

// Outside services and their stand-ins (one line each)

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

app.Services.EnsureDealerEvalDatabase();

app.UseMiddleware<ApiExceptionMiddleware>();
app.UseSerilogIngestion();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.UseMiddleware<ApiAntiforgeryMiddleware>();

// The API: one line per area (Endpoints/<Area>Endpoints.cs)
app.MapIdentityEndpoints();
app.MapZoneEndpoints();

app.MapFallbackToFile("index.html");

app.Run();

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
