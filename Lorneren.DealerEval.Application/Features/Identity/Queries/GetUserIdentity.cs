/*
 * Turns a ClaimsPrincipal into a UserIdentityResponse through a MediatR query. Unauthenticated
 * principals get the shared Anonymous response. Otherwise the handler records the identity's name
 * and role claim types and copies the name claims. It then reads the Auth0 id from the claims,
 * sends a second MediatR request to load the user account, and appends the account's details as
 * further claims.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.Identity.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Queries;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Identity.Queries;

public class GetUserIdentity
{
    /// <summary>
    /// Both the request and its User must be non-null, or Handle throws ArgumentNullException.
    /// </summary>
    public record Query(ClaimsPrincipal User) : IRequest<UserIdentityResponse>;

    /// <summary>
    /// Type/value pair that makes up the response's Claims list; the parameterless constructor
    /// leaves both null.
    /// </summary>
    public class ClaimValue
    {
        public ClaimValue()
        {
        }
        
        public ClaimValue(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Type { get; set; }
        public string Value { get; set; }
    }

    internal class Handler : IRequestHandler<Query, UserIdentityResponse>
    {
        private readonly IMediator _mediator;
        
        public Handler(IMediator mediator)
        {
            _mediator = mediator;
        }
        
        public async Task<UserIdentityResponse> Handle(Query request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request);
            ArgumentNullException.ThrowIfNull(request.User);
            
            // A null Identity counts as unauthenticated, so it also yields Anonymous without any
            // account lookup.
            var userInfo = request.User.Identity?.IsAuthenticated ?? false
                ? await CreateUserInfoAsync(request.User, cancellationToken)
                : UserIdentityResponse.Anonymous;

            return userInfo;
        }

        private async Task<UserIdentityResponse> CreateUserInfoAsync(ClaimsPrincipal claimsPrincipal, CancellationToken cancellationToken)
        {
            // Only an explicit false returns here; Handle has already routed null and
            // unauthenticated identities to Anonymous.
            if (claimsPrincipal.Identity?.IsAuthenticated == false)
            {
                return UserIdentityResponse.Anonymous;
            }

            var userInfo = new UserIdentityResponse
            {
                IsAuthenticated = true,
            };

            // Falls back to the literal "name" and "role" claim types when the identity is not a
            // ClaimsIdentity.
            if (claimsPrincipal.Identity is ClaimsIdentity claimsIdentity)
            {
                userInfo.NameClaimType = claimsIdentity.NameClaimType;
                userInfo.RoleClaimType = claimsIdentity.RoleClaimType;
            }
            else
            {
                userInfo.NameClaimType = "name";
                userInfo.RoleClaimType = "role";
            }

            // With no claims at all, the response stays authenticated but Claims stays null and
            // the name and account fields stay unset.
            if (claimsPrincipal.Claims.Any())
            {
                var claims = new List<ClaimValue>();
                // Each claim of the name type is copied under that same type, so several name
                // claims give several entries.
                var nameClaims = claimsPrincipal.FindAll(userInfo.NameClaimType);
                foreach (var claim in nameClaims)
                {
                    claims.Add(new ClaimValue(userInfo.NameClaimType, claim.Value));
                }

                var auth0Id = claimsPrincipal.GetAuth0Id();
                // A missing or whitespace id throws instead of falling back to Anonymous.
                if (String.IsNullOrWhiteSpace(auth0Id))
                {
                    throw new Exception("Unable to find user Auth0 Id from claims.");
                }

                var user = await _mediator.Send(new GetUserAccountByAuth0Id.Query(auth0Id), cancellationToken);

                userInfo.FirstName = user.FirstName;
                userInfo.LastName = user.LastName;
                userInfo.AccountId = user.UserAccountId;
                
                claims.Add(new ClaimValue(ClaimTypes.Sid, user.Auth0Id));
                claims.Add(new ClaimValue(ClaimTypes.GivenName, user.FirstName));
                claims.Add(new ClaimValue(ClaimTypes.Surname, user.LastName));
                claims.Add(new ClaimValue(ClaimTypes.Email, user.EmailAddress));
                claims.Add(new ClaimValue("UserAccountId", user.UserAccountId.ToString()));
                // The last login time is sent as its 100-nanosecond tick count in decimal text,
                // not as a formatted date.
                claims.Add(new ClaimValue("LastLoginDate", user.LastLoginDateUtc.Ticks.ToString()));
                // One Role claim per role and one BusinessUnit claim per business unit, in the
                // account's order; empty collections add nothing.
                claims.AddRange(user.Roles.Select(role => new ClaimValue(ClaimTypes.Role, role)));
                claims.AddRange(user.BusinessUnits.Select(bu => new ClaimValue("BusinessUnit", bu)));

                // Zone and district pairs are added only when the matching id has a value, so a
                // name is never sent without its id.
                if (user.ZoneId.HasValue)
                {
                    claims.Add(new ClaimValue("ZoneId", user.ZoneId.Value.ToString()));
                    claims.Add(new ClaimValue("ZoneName", user.ZoneName));
                }

                if (user.DistrictId.HasValue)
                {
                    claims.Add(new ClaimValue("DistrictId", user.DistrictId.Value.ToString()));
                    claims.Add(new ClaimValue("DistrictName", user.DistrictName));
                }

                userInfo.Claims = claims;
            }

            return userInfo;
        }
    }
}
