using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace Lorneren.DealerEval.Application.Identity;

/// <summary>
/// Exposes the current request's ClaimsPrincipal through IHttpContextAccessor; reading User while
/// no request is active throws NullReferenceException.
/// </summary>
public class UserAccessor : IUserAccessor
{
    private readonly IHttpContextAccessor _accessor;

    public UserAccessor(IHttpContextAccessor accessor)
    {
        _accessor = accessor ?? throw new ArgumentNullException(nameof(accessor));
    }

    public ClaimsPrincipal User => _accessor.HttpContext!.User;
}
