namespace Lorneren.DealerEval.Application.Features.UserAccounts.Models;

public class UpsertUserAccountModel
{
}
