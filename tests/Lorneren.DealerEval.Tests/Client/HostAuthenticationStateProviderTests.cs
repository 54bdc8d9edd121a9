/*
 * Tests how HostAuthenticationStateProvider turns the server's user response into a
 * ClaimsPrincipal. Each case builds a fresh service provider, and its HttpClient answers every
 * request with one fixed status and body through FakeApi. The provider is resolved from a scope,
 * and the test then inspects the resulting user and the recorded requests.
 */
using System.Net;
using System.Security.Claims;
using Lorneren.DealerEval.Web.Corporate.Client.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorneren.DealerEval.Tests.Client;

public class HostAuthenticationStateProviderTests
{
    /// <summary>
    /// Returns the FakeApi as well, so a test can check which requests the provider made.
    /// </summary>
    private static (HostAuthenticationStateProvider Provider, FakeApi Api) Provider(HttpStatusCode status, string json)
    {
        var api = new FakeApi(_ => (status, json));
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton(new HttpClient(api) { BaseAddress = new Uri("http://localhost/") })
            .AddLornerenDealerEvalWebCorporateClient()
            .BuildServiceProvider();
        return (services.CreateScope().ServiceProvider.GetRequiredService<HostAuthenticationStateProvider>(), api);
    }

    [Fact]
    public async Task IdentityResponse_BecomesTheUsersClaims_AndIsAskedOnce()
    {
        // The name and role claim types in the JSON set what Identity.Name and IsInRole read.
        // Repeated claim types are kept, and a claim whose value is null is expected to be left
        // out.
        var (provider, api) = Provider(HttpStatusCode.OK, $$$"""
            {"succeeded":true,"data":{"isAuthenticated":true,"nameClaimType":"{{{ClaimTypes.Name}}}","roleClaimType":"{{{ClaimTypes.Role}}}",
             "claims":[{"type":"{{{ClaimTypes.Name}}}","value":"pat@lorneren.test"},{"type":"{{{ClaimTypes.Role}}}","value":"Lorneren Corporate"},
                       {"type":"BusinessUnit","value":"Powersports"},{"type":"BusinessUnit","value":"Marine"},{"type":"ZoneId","value":null}]}}
            """);

        var user = (await provider.GetAuthenticationStateAsync()).User;
        // This second call is here so that the single recorded request asserted below shows the
        // identity is fetched only once.
        await provider.GetAuthenticationStateAsync();

        Assert.True(user.Identity!.IsAuthenticated);
        Assert.Equal("pat@lorneren.test", user.Identity.Name);
        Assert.True(user.IsInRole("Lorneren Corporate"));
        Assert.Equal(["Powersports", "Marine"], user.FindAll("BusinessUnit").Select(c => c.Value));
        // The ZoneId claim had a null value in the response and must not appear on the user.
        Assert.Null(user.FindFirst("ZoneId"));
        Assert.Equal(["GET /api/user"], api.Calls);
    }

    /// <summary>
    /// The user must be anonymous in all three cases: an authenticated flag of false, a 401 with an
    /// empty body, and a 500 with a failure body.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.OK, """{"succeeded":true,"data":{"isAuthenticated":false}}""")]
    [InlineData(HttpStatusCode.Unauthorized, "")]
    [InlineData(HttpStatusCode.InternalServerError, """{"succeeded":false}""")]
    public async Task NoSignedInUser_IsAnonymous(HttpStatusCode status, string json)
    {
        var (provider, _) = Provider(status, json);

        var user = (await provider.GetAuthenticationStateAsync()).User;

        Assert.False(user.Identity!.IsAuthenticated);
        // Anonymous here means no claims at all, not just IsAuthenticated being false.
        Assert.Empty(user.Claims);
    }
}
