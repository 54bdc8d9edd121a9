/*
 * String constants naming the two user account upload kinds.
 */
namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

public static class UserAccountUploadTypes
{
    public const string Sales = "Sales";
    public const string DBM = "DBM";
}
