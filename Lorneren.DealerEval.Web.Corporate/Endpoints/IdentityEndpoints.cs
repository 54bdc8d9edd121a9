/*
 * Maps the sign-in routes: who the caller is, login, and logout. GetUserIdentity receives the
 * whole principal, and logout clears the cookie that AccountSignIn sets.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Features.Identity.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using Lorneren.DealerEval.Web.Corporate.Identity;
using MediatR;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

public static class IdentityEndpoints
{
    public static void MapIdentityEndpoints(this IEndpointRouteBuilder app)
    {
        // Anonymous callers get IsAuthenticated = false, not a 401.
        app.MapGet("api/user", (ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetUserIdentity.Query(user), cancellationToken)).AllowAnonymous();

        // Login: the stand-in for Auth0's login page, which then calls AccountSignIn.SignInAsync.
        app.MapAuth0LoginStandIn();

        // Logout is anonymous, so a caller whose cookie has already expired can still reach it and
        // be sent home.
        app.MapGet(AccountSignIn.LogoutPath, async (HttpContext context) =>
        {
            // Only the local cookie is cleared, and the identity provider is not contacted before
            // the redirect to the site root.
            await context.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            return Results.Redirect("/");
        }).AllowAnonymous();
    }
}
