/*
 * Extends the generic repository for UserAccount with a lookup by Auth0 id and an upsert.
 */
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;

namespace Lorneren.DealerEval.Application.Data.Repositories;

public interface IUserAccountRepository : IRepository<UserAccount>
{
    Task<UserAccountDetailItem> GetUserAccountDetailByAuth0IdAsync(string auth0Id, CancellationToken cancellationToken);
    /// <summary>
    /// Takes a model instead of a UserAccount entity, unlike the inherited Add.
    /// </summary>
    Task UpsertUserAccountAsync(UpsertUserAccountModel model, CancellationToken cancellationToken);
}
