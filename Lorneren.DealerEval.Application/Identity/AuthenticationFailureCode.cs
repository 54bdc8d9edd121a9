/*
 * Reasons authentication can fail; Unknown is the zero default.
 */
namespace Lorneren.DealerEval.Application.Identity;

public enum AuthenticationFailureCode
{
    Unknown,
    UserNotFound,
    Inactive,
    AccountNotConfirmed,
    NoRoles,
    InvalidRoles,
    NoBusinessUnits
}
