/*
 * Reads identity details from a ClaimsPrincipal's claims, both standard claim types and the custom
 * "EffectiveRoleId", "UserAccountId", "LastLoginDate" and "BusinessUnit" claims. Lookups that may
 * be absent return null or an empty list. The Auth0 ID and user account ID are treated as required
 * and throw NotFoundException, which maps to HTTP 404. GetFullName and GetRolesDisplay build on
 * the single-claim and multi-claim readers.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Exceptions;
using FluentCommand.Extensions;

namespace Lorneren.DealerEval.Application.Common.Extensions;

public static class ClaimsPrincipalExtensions
{
    public static string? GetEmail(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal.FindFirstValue(ClaimTypes.Email);
    }

    public static string? GetName(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal.FindFirstValue(ClaimTypes.Name);
    }

    public static string? GetFirstName(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal.FindFirstValue(ClaimTypes.GivenName);
    }

    public static string? GetLastName(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal.FindFirstValue(ClaimTypes.Surname);
    }
    
    /// <summary>
    /// A missing claim concatenates as an empty string, so a principal with only a given name "Ana"
    /// yields "Ana " with a trailing space.
    /// </summary>
    public static string GetFullName(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal.GetFirstName() + ' ' + claimsPrincipal.GetLastName();
    }
    
    /// <summary>
    /// Returns null both when the claim is absent and when it is not an integer, e.g. "abc" gives
    /// null and "7" gives 7.
    /// </summary>
    public static int? GetEffectiveRoleId(this ClaimsPrincipal claimsPrincipal)
    {
        var value = claimsPrincipal.FindFirstValue("EffectiveRoleId");
        if (!Int32.TryParse(value, out var result))
        {
            return null;
        }

        return result;
    }
    
    public static string GetAuth0Id(this ClaimsPrincipal claimsPrincipal)
    {
        // The NameIdentifier claim is tried first, and the raw "sub" claim is used only when it is
        // missing.
        var auth0Id = claimsPrincipal.FindFirstValue(ClaimTypes.NameIdentifier) ?? claimsPrincipal.FindFirstValue("sub");

        if (auth0Id is null)
        {
            throw new NotFoundException("A valid Auth0 ID was not found");
        }

        return auth0Id;
    }
    
    /// <summary>
    /// Any absent or non-integer value throws NotFoundException instead of returning a default, so
    /// callers never see a zero ID.
    /// </summary>
    public static int GetUserAccountId(this ClaimsPrincipal claimsPrincipal)
    {
        var userIdValue = claimsPrincipal.FindFirstValue("UserAccountId");
        if (!userIdValue.HasValue() || !Int32.TryParse(userIdValue, out var userId))
        {
            throw new NotFoundException("A valid user ID was not found");
        }

        return userId;
    }
    
    /// <summary>
    /// The claim holds DateTime ticks as a 64-bit integer; the result has Unspecified kind, and a
    /// missing or unparsable claim falls back to the current UTC time.
    /// </summary>
    public static DateTime GetLastLoginDate(this ClaimsPrincipal claimsPrincipal)
    {
        var couldParse = Int64.TryParse(claimsPrincipal.FindFirstValue("LastLoginDate"), out var ticks);
        return couldParse ? new DateTime(ticks) : DateTime.UtcNow;
    }
        
    public static IList<string> GetRoles(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal
            .FindAll(ClaimTypes.Role)
            .Select(c => c.Value)
            .ToList();
    }

    public static IList<string> GetBusinessUnits(this ClaimsPrincipal claimsPrincipal)
    {
        return claimsPrincipal
            .FindAll("BusinessUnit")
            .Select(c => c.Value)
            .ToList();
    }

    /// <summary>
    /// With roles "Admin" and "Editor" this yields "Admin, Editor"; no roles gives an empty string.
    /// </summary>
    public static string GetRolesDisplay(this ClaimsPrincipal claimsPrincipal)
    {
        var roles = claimsPrincipal.GetRoles();
        if (!roles.Any())
        {
            return string.Empty;
        }
            
        return string.Join(", ", roles);
    }
}
