/*
 * Result shape for the user identity query: claim type names, the account's names and id, and the
 * flattened claim list that GetUserIdentity builds.
 */
using Lorneren.DealerEval.Application.Features.Identity.Queries;

namespace Lorneren.DealerEval.Application.Features.Identity.Models;

public class UserIdentityResponse
{
    public bool IsAuthenticated { get; set; }

    public string NameClaimType { get; set; }

    public string RoleClaimType { get; set; }

    public string FirstName { get; set; }
    
    public string LastName { get; set; }
    
    public int AccountId { get; set; }

    public ICollection<GetUserIdentity.ClaimValue> Claims { get; set; }
    
    /// <summary>
    /// One shared instance with IsAuthenticated false, null strings, AccountId 0 and null Claims.
    /// </summary>
    public static readonly UserIdentityResponse Anonymous = new UserIdentityResponse();
}
