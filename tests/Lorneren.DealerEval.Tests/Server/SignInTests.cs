/*
 * Tests sign-in, sign-out and request checks against the running server. Logins go through the
 * login form post, so the redirect Location tells success (the return URL) apart from refusal (the
 * login-failed page with a numeric code). Refusal cases first add an account with the flags, roles
 * and business units each case needs. The dealer-app case uploads a user CSV, waits for the
 * background processing to create the account and inserts an active questionnaire before signing
 * in. Identity is read from api/user, which also answers anonymous callers.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Application.Features.Identity.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Application.Identity;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Lorneren.DealerEval.Tests.Server;

public class SignInTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    [Fact]
    public async Task SeededCorporateUserSignsIn_AndApiUserReturnsItsClaims()
    {
        var client = await server.SignInAsync();

        var identity = (await ServerFactory.ReadApiResultAsync<UserIdentityResponse>(await client.GetAsync("api/user"))).Data!;

        Assert.True(identity.IsAuthenticated);
        Assert.Equal(("Corporate", "Administrator"), (identity.FirstName, identity.LastName));
        var claims = identity.Claims.Select(c => (c.Type, c.Value)).ToList();
        Assert.Contains((ClaimTypes.Email, ServerFactory.CorporateEmail), claims);
        Assert.Contains((ClaimTypes.Role, "Lorneren Corporate"), claims);
        // The account carries a BusinessUnit claim for both Powersports and Marine.
        Assert.Contains(("BusinessUnit", "Powersports"), claims);
        Assert.Contains(("BusinessUnit", "Marine"), claims);
        // A successful sign-in is also recorded as a login row for the account.
        await server.WithDatabaseAsync(async db =>
            Assert.True(await db.UserAccountLogins.AnyAsync(l => l.UserAccountId == identity.AccountId && l.WasSuccessful)));
    }

    /// <summary>
    /// An absolute URL on this host is cut to its path and query; another host, whether absolute or
    /// protocol-relative, falls back to /.
    /// </summary>
    [Theory]
    [InlineData("http://localhost/start?x=1", "/start?x=1")]
    [InlineData("/dashboard", "/dashboard")]
    [InlineData("http://elsewhere.example/start", "/")]
    [InlineData("//elsewhere.example/start", "/")]
    public async Task SignInRedirectsOnlyToThisSite(string returnUrl, string expectedLocation)
    {
        var response = await ServerFactory.PostLoginAsync(server.CreateBrowser(), ServerFactory.CorporateEmail, returnUrl);

        Assert.Equal(expectedLocation, response.Headers.Location?.OriginalString);
    }

    /// <summary>
    /// Each row sets up one reason for refusal: no account at all, a role this login does not
    /// accept, an inactive account, no roles, or no business units.
    /// </summary>
    [Theory]
    [InlineData("nobody@lorneren.example", true, new[] { 1 }, new[] { 1 }, AuthenticationFailureCode.UserNotFound)]
    [InlineData("dbm@lorneren.example", true, new[] { 2 }, new[] { 1 }, AuthenticationFailureCode.InvalidRoles)]
    [InlineData("inactive@lorneren.example", false, new[] { 1 }, new[] { 1 }, AuthenticationFailureCode.Inactive)]
    [InlineData("noroles@lorneren.example", true, new int[0], new[] { 1 }, AuthenticationFailureCode.NoRoles)]
    [InlineData("nobu@lorneren.example", true, new[] { 1 }, new int[0], AuthenticationFailureCode.NoBusinessUnits)]
    public async Task RefusedSignInRedirectsToLoginFailedWithItsCode(
        string email, bool isActive, int[] roleIds, int[] businessUnitIds, AuthenticationFailureCode expected)
    {
        // Only the unknown-user case leaves the database without the account.
        if (expected != AuthenticationFailureCode.UserNotFound)
        {
            await server.WithDatabaseAsync(db =>
            {
                db.UserAccounts.Add(new UserAccount
                {
                    FirstName = "Test", LastName = "User", EmailAddress = email, Auth0Id = $"auth0|{email}", IsActive = isActive,
                    UserAccountRoles = roleIds.Select(id => new UserAccountRole { RoleId = id }).ToList(),
                    UserAccountBusinessUnits = businessUnitIds.Select(id => new UserAccountBusinessUnit { BusinessUnitId = id }).ToList(),
                });
                return db.SaveChangesAsync();
            });
        }

        var client = server.CreateBrowser();
        var response = await ServerFactory.PostLoginAsync(client, email);

        // The failure code is sent in the query string as the enum's integer value.
        Assert.Equal($"/errors/loginfailed?errorCode={(int)expected}", response.Headers.Location?.OriginalString);
        var identity = await ServerFactory.ReadApiResultAsync<UserIdentityResponse>(await client.GetAsync("api/user"));
        // The refused browser stays anonymous afterwards.
        Assert.False(identity.Data!.IsAuthenticated);
    }

    [Fact]
    public async Task AnUploadedDistrictDsmSignsInAsTheDealerApp_BecomesVerifiedAndSyncsItsQuestionnaires()
    {
        // A fresh e-mail per run keeps this account unique in the shared fixture database.
        var email = $"dana.{Guid.NewGuid():N}@lorneren.example";
        var corporate = await server.SignInAsync();
        (await corporate.PostAsync("api/user/upload", UploadTests.CsvUpload("users.csv",
            "First Name,Last Name,Email,Zone/District,Zone,Type,Business Unit", $"Dana,Sales,{email},C3,C,Sales,Powersports"))).EnsureSuccessStatusCode();
        // The upload is processed in the background, so the account is polled every 200 ms until
        // it exists.
        var dsm = await ServerFactory.WaitForAsync(() => server.WithDatabaseAsync(db => db.UserAccounts.FirstOrDefaultAsync(u => u.EmailAddress == email)),
            u => u is not null);
        // Inserted directly as an Active level 1 Compliance questionnaire for DistrictDSM in
        // Powersports, the uploaded user's business unit, so that the dealer app's sync should
        // return it.
        var questionnaire = new Questionnaire
        {
            QuestionnaireName = "District", QuestionnaireTypeId = QuestionnaireTypes.Compliance.Value, Level = 1,
            BusinessUnitId = BusinessUnits.Powersports.Value, RoleId = Roles.DistrictDSM.Value,
            QuestionnaireStatusId = QuestionnaireStatuses.Active.Value, CreatedByUserAccountId = 1, UpdatedByUserAccountId = 1,
        };
        await server.WithDatabaseAsync(db => { db.Questionnaires.Add(questionnaire); return db.SaveChangesAsync(); });

        // SignInAsync throws unless the dealer-app login redirects to /.
        var dealerApp = await server.SignInAsync(email, app: "dealer");

        var listed = (await ServerFactory.ReadApiResultAsync<PagedResult<DSMViewModel>>(
            await corporate.PostAsJsonAsync("api/dsms/search", new { dsmId = dsm!.UserAccountId }))).Data!;
        // Searching DSMs by this id lists exactly the uploaded account.
        Assert.Equal([dsm.UserAccountId], listed.Items.Select(d => d.UserAccountId));
        var synced = (await ServerFactory.ReadApiResultAsync<List<QuestionnaireForSyncResponse>>(await dealerApp.GetAsync("api/questionnaires/sync/down"))).Data!;
        // Compares against the id the questionnaire entity holds after SaveChanges.
        Assert.Equal([questionnaire.QuestionnaireId], synced.Select(q => q.QuestionnaireId));
    }

    [Fact]
    public async Task ACorporateOnlyAccountSigningInAsTheDealerAppIsRefusedWithInvalidRoles()
    {
        // The seeded corporate account has no role the dealer app accepts.
        var response = await ServerFactory.PostLoginAsync(server.CreateBrowser(), ServerFactory.CorporateEmail, app: "dealer");

        Assert.Equal($"/errors/loginfailed?errorCode={(int)AuthenticationFailureCode.InvalidRoles}", response.Headers.Location?.OriginalString);
    }

    [Fact]
    public async Task ApiCallWithoutAntiforgeryHeaderIsRefused()
    {
        var client = await server.SignInAsync();
        // Only the header is dropped; the client's cookies stay.
        client.DefaultRequestHeaders.Remove("X-XSRF-TOKEN");

        var response = await client.PostAsJsonAsync("api/districts/search", new { zoneIds = Array.Empty<int>() });

        // The missing header yields 400 rather than 401, because the session itself is still
        // valid.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task AnonymousCallerIsAnonymousInApiUser_GetsUnauthorizedFromTheApi_AndLogoutEndsTheSession()
    {
        var anonymous = server.CreateBrowser();
        Assert.False((await ServerFactory.ReadApiResultAsync<UserIdentityResponse>(await anonymous.GetAsync("api/user"))).Data!.IsAuthenticated);
        // Anonymous callers can read api/user but get 401 from other API routes, such as zones.
        Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("api/zones")).StatusCode);

        var client = await server.SignInAsync();
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("api/zones")).StatusCode);
        // Logout redirects to / and ends the session, so the same client is unauthorized
        // afterwards.
        var logout = await client.GetAsync("api/authorization/account/logout");

        Assert.Equal("/", logout.Headers.Location?.OriginalString);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/zones")).StatusCode);
    }
}
