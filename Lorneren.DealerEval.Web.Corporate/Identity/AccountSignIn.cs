/*
 * Looks up the account for the Auth0 id, checks it, records the attempt, then signs in the cookie
 * and redirects. An unknown id redirects with UserNotFound and records nothing. A known account
 * that fails Check still gets a login row, whose error message comes from the failure code. The
 * login type of that row follows dealerApp. On success the principal is built from the account,
 * and the return address is cut down by LocalUrl.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Extensions;
using Lorneren.DealerEval.Application.Features.UserAccountLogins.Commands;
using Lorneren.DealerEval.Application.Features.UserAccountLogins.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Queries;
using Lorneren.DealerEval.Application.Identity;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace Lorneren.DealerEval.Web.Corporate.Identity;

/// <summary>
/// What the login callback does once the identity provider has named the user (its Auth0 id): checks the account,
/// records the login, signs in the cookie with the claims GetUserIdentity and ClaimsPrincipalExtensions read,
/// and redirects back (or to /errors/loginfailed?errorCode= when refused). The dealer app signs in the same way, with its own role rule.
/// </summary>
public static class AccountSignIn
{
    /// <summary>
    /// Shared paths, so the mapped routes and the places that link to them use the same strings.
    /// </summary>
    public const string LoginPath = "/api/authorization/account/login";
    public const string LogoutPath = "/api/authorization/account/logout";

    public static async Task<IResult> SignInAsync(HttpContext context, string? auth0Id, string? returnUrl, bool dealerApp = false)
    {
        var mediator = context.RequestServices.GetRequiredService<IMediator>();
        UserAccountResponse user;
        try
        {
            // The null-forgiving operator only silences the compiler; whatever id was given is
            // sent as it is.
            user = await mediator.Send(new GetUserAccountByAuth0Id.Query(auth0Id!), context.RequestAborted);
        }
        catch (NotFoundException)
        {
            // No login row is written here, since there is no account to attach one to.
            return LoginFailed(AuthenticationFailureCode.UserNotFound);
        }

        // The attempt is recorded before the refusal redirect, so refused logins are logged as
        // well as successful ones. ErrorMessage is null when failure is null.
        var failure = Check(user, dealerApp);
        await mediator.Send(new AddUserAccountLogin.Command(new UserAccountLoginRequest
        {
            UserAccountId = user.UserAccountId,
            UserAccountLoginTypeId = (dealerApp ? UserAccountLoginTypes.DealerApp : UserAccountLoginTypes.CorporateApp).Value,
            ErrorMessage = failure?.ToFriendlyErrorMessage(),
        }), context.RequestAborted);
        if (failure is not null)
        {
            return LoginFailed(failure.Value);
        }

        // The cookie is issued only after the login row is saved and every check has passed.
        await context.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, CreatePrincipal(user));
        return Results.Redirect(LocalUrl(context.Request, returnUrl));
    }

    /// <summary>
    /// Any one of these role names lets a user into the dealer app.
    /// </summary>
    private static readonly string[] DealerAppRoles = [Roles.DBM.Name, Roles.NationalDSM.Name, Roles.ZoneDSM.Name, Roles.DistrictDSM.Name];

    // Only active Lorneren Corporate users with a business unit may use the corporate site; the dealer app's users are the DBMs and DSMs.
    private static AuthenticationFailureCode? Check(UserAccountResponse user, bool dealerApp)
    {
        // The order sets which code is reported. For example, an inactive user with no roles gets
        // Inactive. A dealer-app user with role "DBM" and no business units passes the role check
        // and gets NoBusinessUnits.
        if (!user.IsActive) return AuthenticationFailureCode.Inactive;
        if (user.Roles.Count == 0) return AuthenticationFailureCode.NoRoles;
        // Array.Contains is used as a method group, so each role is matched by exact,
        // case-sensitive string equality against the list. The corporate site needs the single
        // corporate role by name.
        if (dealerApp ? !user.Roles.Any(DealerAppRoles.Contains) : !user.Roles.Contains(Roles.LornerenCorporate.Name)) return AuthenticationFailureCode.InvalidRoles;
        if (user.BusinessUnits.Count == 0) return AuthenticationFailureCode.NoBusinessUnits;
        return null;
    }

    /// <summary>
    /// The code is sent as the enum's integer value, for example errorCode=3 if that is the
    /// member's number.
    /// </summary>
    private static IResult LoginFailed(AuthenticationFailureCode code) =>
        Results.Redirect($"/errors/loginfailed?errorCode={(int)code}");

    private static ClaimsPrincipal CreatePrincipal(UserAccountResponse user)
    {
        // Name is "First Last", so with FirstName "Ann" and LastName "Lee" it is "Ann Lee".
        // LastLoginDate is stored as DateTime ticks, not as a formatted date.
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Auth0Id),
            new(Claims.Subject, user.Auth0Id),
            new(ClaimTypes.Name, $"{user.FirstName} {user.LastName}"),
            new(ClaimTypes.GivenName, user.FirstName),
            new(ClaimTypes.Surname, user.LastName),
            new(ClaimTypes.Email, user.EmailAddress),
            new(Claims.UserAccountId, user.UserAccountId.ToString()),
            new(Claims.LastLoginDate, user.LastLoginDateUtc.Ticks.ToString()),
        };
        // One claim is added per role and per business unit, so a user with two roles carries two
        // role claims.
        claims.AddRange(user.Roles.Select(role => new Claim(ClaimTypes.Role, role)));
        claims.AddRange(user.BusinessUnits.Select(businessUnit => new Claim(Claims.BusinessUnit, businessUnit)));
        // Zone and district claims are added only when their ids are set. Claim's constructor
        // throws on a null value, so a set id needs its name too.
        if (user.ZoneId.HasValue)
        {
            claims.Add(new Claim(Claims.ZoneId, user.ZoneId.Value.ToString()));
            claims.Add(new Claim(Claims.ZoneName, user.ZoneName));
        }

        if (user.DistrictId.HasValue)
        {
            claims.Add(new Claim(Claims.DistrictId, user.DistrictId.Value.ToString()));
            claims.Add(new Claim(Claims.DistrictName, user.DistrictName));
        }

        // Naming the scheme makes IsAuthenticated true, and the name and role types make
        // Identity.Name and IsInRole read the claims above.
        return new ClaimsPrincipal(new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme, ClaimTypes.Name, ClaimTypes.Role));
    }

    // The client sends an absolute returnUrl (NavigationManager.Uri): keep only local paths and same-origin URLs.
    private static string LocalUrl(HttpRequest request, string? returnUrl)
    {
        if (string.IsNullOrEmpty(returnUrl))
        {
            return "/";
        }

        // A leading "//" or "/\" would be read by browsers as another host, so both fall back to
        // "/". For example, "/evaluations?x=1" is kept as it is.
        if (returnUrl.StartsWith('/'))
        {
            return returnUrl.StartsWith("//") || returnUrl.StartsWith("/\\") ? "/" : returnUrl;
        }

        return Uri.TryCreate(returnUrl, UriKind.Absolute, out var uri)
               && uri.Scheme == request.Scheme
               && string.Equals(uri.Authority, request.Host.Value, StringComparison.OrdinalIgnoreCase)
            ? uri.PathAndQuery + uri.Fragment
            : "/";
    }
}
