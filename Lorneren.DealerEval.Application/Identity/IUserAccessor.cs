/*
 * Exposes the current ClaimsPrincipal, which may be null.
 */
using System.Security.Claims;

namespace Lorneren.DealerEval.Application.Identity;

public interface IUserAccessor
{
    #region Properties

    ClaimsPrincipal? User { get; }

    #endregion
}
