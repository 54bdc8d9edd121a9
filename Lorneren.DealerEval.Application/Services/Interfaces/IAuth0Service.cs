/*
 * Wraps Auth0 user calls: one lookup by id that may return null, an email search that can return
 * several users, and registration.
 */
using Lorneren.DealerEval.Application.Services.Models;

namespace Lorneren.DealerEval.Application.Services.Interfaces;

public interface IAuth0Service
{
    #region Methods

    Task<Auth0UserResponse?> GetUserAsync(string auth0Id, CancellationToken cancellationToken);
    Task<IList<Auth0UserResponse>> GetUsersByEmailAsync(string emailAddress, CancellationToken cancellationToken);
    Task<Auth0UserRegistrationResponse> RegisterUserAsync(Auth0UserRegistrationRequest request, CancellationToken cancellationToken);

    #endregion
}
