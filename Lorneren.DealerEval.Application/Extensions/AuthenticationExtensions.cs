/*
 * Maps authentication failure codes to user-facing messages; any code not listed maps to null,
 * which callers must handle.
 */
using Lorneren.DealerEval.Application.Identity;

namespace Lorneren.DealerEval.Application.Extensions;

public static class AuthenticationExtensions
{
    public static string? ToFriendlyErrorMessage(this AuthenticationFailureCode code)
    {
        return code switch
        {
            AuthenticationFailureCode.Inactive => "User is not active",
            AuthenticationFailureCode.UserNotFound => "User is not found",
            AuthenticationFailureCode.Unknown => "Unknown error attempting to authenticate the user",
            AuthenticationFailureCode.AccountNotConfirmed => "Please confirm your account before logging in",
            AuthenticationFailureCode.NoRoles => "User must be assigned to at least one role",
            AuthenticationFailureCode.InvalidRoles => "User is not authorized to use this application",
            AuthenticationFailureCode.NoBusinessUnits => "User must be assigned to at least one business unit",
            _ => null
        };
    }
}
