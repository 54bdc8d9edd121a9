/*
 * Provides Blazor's authentication state by fetching the current identity through the user service
 * and building a ClaimsPrincipal from it. The principal and its fetch time are instance fields
 * shared by every call. GetAuthenticationStateAsync always goes through the cache, so a new fetch
 * happens only once 30 minutes have passed since the last one. A failed or unauthenticated fetch
 * yields an anonymous principal, and that principal is cached the same way.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Features.Identity.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Microsoft.AspNetCore.Components.Authorization;

namespace Lorneren.DealerEval.Web.Corporate.Client.Authentication;

public class HostAuthenticationStateProvider(
    HttpClient client,
    ILogger<HostAuthenticationStateProvider> logger,
    IUserService userService)
    : AuthenticationStateProvider
{
    private static readonly TimeSpan _userCacheRefreshInterval = TimeSpan.FromMinutes(30);

    /// <summary>
    /// Starts at the Unix epoch so the first cached call always finds the window expired and
    /// fetches.
    /// </summary>
    private DateTimeOffset _userLastCheck = DateTimeOffset.FromUnixTimeSeconds(0);
    private ClaimsPrincipal _cachedUser = new(new ClaimsIdentity());

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        => new AuthenticationState(await GetUserAsync(useCache: true));

    private async ValueTask<ClaimsPrincipal> GetUserAsync(bool useCache = false)
    {
        var now = DateTimeOffset.Now;
        // Example: a check at 10:00 serves the cache until just before 10:30, and a call at 10:30
        // or later fetches again.
        if (useCache && now < _userLastCheck + _userCacheRefreshInterval)
        {
            logger.LogDebug("Taking user from cache");
            return _cachedUser;
        }

        logger.LogDebug("Fetching user");
        _cachedUser = await FetchUserAsync();
        // The time taken before the await is stored, so the window counts from when the fetch
        // began.
        _userLastCheck = now;

        return _cachedUser;
    }

    private async Task<ClaimsPrincipal> FetchUserAsync()
    {
        UserIdentityResponse? user = null;

        if (client == null)
        {
            throw new InvalidDataException();
        }

        try
        {
            logger.LogInformation(client.BaseAddress?.ToString());

            user = await userService.GetUserIdentityAsync();
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Fetching user failed");
        }

        // Catches both a null response, which includes the case after a logged exception, and
        // IsAuthenticated being false.
        if (user is not { IsAuthenticated: true })
        {
            return new ClaimsPrincipal(new ClaimsIdentity());
        }

        // A non-null authentication type makes IsAuthenticated true, and the server's claim types
        // drive Name and IsInRole.
        var identity = new ClaimsIdentity(
             nameof(HostAuthenticationStateProvider),
             user.NameClaimType,
             user.RoleClaimType);

        if (user.Claims != null)
        {
            foreach (var claim in user.Claims)
            {
                // Claim rejects a null type or value, so such entries are skipped.
                if (claim.Type != null && claim.Value != null)
                {
                    identity.AddClaim(new Claim(claim.Type, claim.Value));
                }
            }
        }

        return new ClaimsPrincipal(identity);
    }
}
