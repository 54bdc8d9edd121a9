// Stand-in for the Auth0 Management API (IAuth0Service), which can't be reached here: an in-memory user directory
// (register, get by id, get by e-mail). Its users last as long as the server runs; the user accounts keep their Auth0 ids.
using System.Collections.Concurrent;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Application.Services.Models;

namespace Lorneren.DealerEval.Web.Corporate.Services;

public class InMemoryAuth0Service : IAuth0Service
{
    private readonly ConcurrentDictionary<string, Auth0UserResponse> _users = new();

    public Task<Auth0UserResponse?> GetUserAsync(string auth0Id, CancellationToken cancellationToken) =>
        Task.FromResult(_users.GetValueOrDefault(auth0Id));

    public Task<IList<Auth0UserResponse>> GetUsersByEmailAsync(string emailAddress, CancellationToken cancellationToken) =>
        Task.FromResult<IList<Auth0UserResponse>>(
            _users.Values.Where(u => string.Equals(u.Email, emailAddress, StringComparison.OrdinalIgnoreCase)).ToList());

    public Task<Auth0UserRegistrationResponse> RegisterUserAsync(Auth0UserRegistrationRequest request, CancellationToken cancellationToken)
    {
        var user = new Auth0UserResponse { UserId = $"auth0|{Guid.NewGuid():N}", Email = request.Email };
        _users[user.UserId] = user;
        return Task.FromResult(new Auth0UserRegistrationResponse { UserId = user.UserId });
    }
}
