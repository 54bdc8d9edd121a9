using System.Net.Http.Json;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace Lorneren.DealerEval.Tests.Server;

/// <summary>
/// The real server (Program, with its stand-ins) on a fresh SQLite file, made at start like a new install
/// (lookup rows and the seeded corporate account). Use it as a class fixture: IClassFixture&lt;ServerFactory&gt;.
/// </summary>
public class ServerFactory : WebApplicationFactory<Program>
{
    public const string CorporateEmail = "corporate@lorneren.example";

    /// <summary>
    /// A new file per fixture instance, so each test class starts from its own fresh database.
    /// </summary>
    private readonly string _databasePath = Path.Combine(Path.GetTempPath(), $"dealereval-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Overrides the app's connection string so the server uses the temp file.
        builder.UseSetting("ConnectionStrings:DealerEval", $"Data Source={_databasePath}");
    }

    /// <summary>A client that keeps cookies and does not follow redirects, as a browser tab would see them.</summary>
    public HttpClient CreateBrowser() => CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });

    /// <summary>
    /// A client signed in through the login form as the account with this e-mail, sending the X-XSRF-TOKEN header
    /// on every request. Throws when the server refuses the login. app "dealer" signs in as the dealer app.
    /// </summary>
    public async Task<HttpClient> SignInAsync(string email = CorporateEmail, string app = "")
    {
        var client = CreateBrowser();
        var response = await PostLoginAsync(client, email, app: app);
        // A successful login redirects to the returnUrl, here "/". Any other Location, such as the
        // login-failed page, means refusal.
        if (response.Headers.Location?.OriginalString != "/")
        {
            throw new InvalidOperationException($"Sign-in as {email} was refused: {response.Headers.Location}");
        }

        // Fetched after login because the token belongs to the current user. One taken before
        // sign-in would not match.
        client.DefaultRequestHeaders.Add("X-XSRF-TOKEN", await GetAntiforgeryTokenAsync(client));
        return client;
    }

    /// <summary>Posts the login form with its antiforgery token; the answer is the redirect the server chose.</summary>
    public static async Task<HttpResponseMessage> PostLoginAsync(HttpClient client, string email, string returnUrl = "/", string app = "") =>
        await client.PostAsync("api/authorization/account/login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = await GetAntiforgeryTokenAsync(client),
            ["email"] = email,
            ["returnUrl"] = returnUrl,
            ["app"] = app,
        }));

    /// <summary>The antiforgery token for the client's current user: the XSRF-TOKEN cookie a GET of api/user hands out.</summary>
    public static async Task<string> GetAntiforgeryTokenAsync(HttpClient client)
    {
        var response = await client.GetAsync("api/user");
        // Single throws unless api/user sets exactly one XSRF-TOKEN cookie.
        var cookie = response.Headers.GetValues("Set-Cookie").Single(c => c.StartsWith("XSRF-TOKEN="));
        // Takes the value up to the first ';', where the attributes begin: "XSRF-TOKEN=abc;
        // path=/" gives "abc".
        return cookie["XSRF-TOKEN=".Length..cookie.IndexOf(';')];
    }

    /// <summary>Reads an answer in the ApiResult envelope.</summary>
    public static async Task<ApiResult<T>> ReadApiResultAsync<T>(HttpResponseMessage response) =>
        (await response.Content.ReadFromJsonAsync<ApiResult<T>>())!;

    /// <summary>Runs code against the server's database, e.g. to add test data (the context does not track queries).</summary>
    public async Task WithDatabaseAsync(Func<DealerEvalServerContext, Task> action)
    {
        // A new scope per call, so this context is never shared with the server's own requests.
        using var scope = Services.CreateScope();
        await action(scope.ServiceProvider.GetRequiredService<DealerEvalServerContext>());
    }

    /// <summary>Reads from the server's database.</summary>
    public async Task<T> WithDatabaseAsync<T>(Func<DealerEvalServerContext, Task<T>> query)
    {
        using var scope = Services.CreateScope();
        return await query(scope.ServiceProvider.GetRequiredService<DealerEvalServerContext>());
    }

    /// <summary>The queue is processed in the background: reads until the condition holds, retrying every 200 ms at most maxTries times.</summary>
    public static async Task<T> WaitForAsync<T>(Func<Task<T>> read, Func<T, bool> done, int maxTries = 100)
    {
        // Because tries starts at 0, read runs up to maxTries + 1 times (101 by default, about 20
        // s). The last value is returned even if done never held, so the caller's assertion
        // reports the failure.
        for (var tries = 0; ; tries++)
        {
            var value = await read();
            if (done(value) || tries == maxTries) return value;
            await Task.Delay(200);
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Stop the server first, then clear the SQLite pools so no pooled connection still holds
        // the file when it and its WAL side files are deleted.
        base.Dispose(disposing);
        SqliteConnection.ClearAllPools();
        foreach (var suffix in new[] { "", "-wal", "-shm" })
        {
            File.Delete(_databasePath + suffix);
        }
    }
}
