// Stand-in for Auth0's hosted login (the OIDC challenge and callback of /api/authorization/account/login), which
// can't be reached here. It asks for a user account's e-mail (no password), finds that account's Auth0 id as
// Auth0 would have named it in the `sub` claim, and hands it to the server's own callback code (AccountSignIn).
// `app=dealer` (query, kept in the form) signs in as the dealer app instead of the corporate site.
using System.Text.Encodings.Web;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Identity;

public static class Auth0LoginStandIn
{
    public static void MapAuth0LoginStandIn(this IEndpointRouteBuilder app)
    {
        app.MapGet(AccountSignIn.LoginPath, (HttpContext context, IAntiforgery antiforgery, string? returnUrl, string? app) =>
        {
            var tokens = antiforgery.GetAndStoreTokens(context);
            var html = HtmlEncoder.Default;
            return Results.Content($"""
                <!DOCTYPE html>
                <html lang="en">
                <head><meta charset="utf-8"><title>Sign in - Lorneren DealerEval</title></head>
                <body style="font-family: sans-serif; max-width: 24rem; margin: 4rem auto;">
                  <h1>Sign in</h1>
                  <form method="post" action="{AccountSignIn.LoginPath}">
                    <input type="hidden" name="{tokens.FormFieldName}" value="{html.Encode(tokens.RequestToken!)}">
                    <input type="hidden" name="returnUrl" value="{html.Encode(returnUrl ?? "/")}">
                    <input type="hidden" name="app" value="{html.Encode(app ?? "")}">
                    <label for="email">E-mail</label><br>
                    <input id="email" name="email" type="email" required autofocus style="width: 100%;"><br><br>
                    <button type="submit">Sign in</button>
                  </form>
                </body>
                </html>
                """, "text/html");
        }).AllowAnonymous();

        app.MapPost(AccountSignIn.LoginPath, async (HttpContext context, [FromForm] string email, [FromForm] string? returnUrl, [FromForm] string? app,
            IRepository<UserAccount> userAccounts) =>
        {
            var auth0Id = await userAccounts.Items
                .Where(u => u.EmailAddress.ToLower() == email.Trim().ToLower())
                .Select(u => u.Auth0Id)
                .FirstOrDefaultAsync(context.RequestAborted);
            return await AccountSignIn.SignInAsync(context, auth0Id, returnUrl, app == "dealer");
        }).AllowAnonymous();
    }
}
