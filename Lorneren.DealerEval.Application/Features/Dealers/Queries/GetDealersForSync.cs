/*
 * Returns the dealer sync list for a user given by an Auth0 id. The handler resolves the id to a
 * UserAccount first and throws NotFoundException when none matches. It then passes the account's
 * numeric UserAccountId and the sync request to the dealer repository.
 */
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Dealers.Queries;

public static class GetDealersForSync
{
    public record Query(string Auth0Id, DealerSyncRequest Request) : IRequest<IList<DealerListForSyncItem>>;

    /// <summary>
    /// The handler is internal, so only this assembly can create it directly; MediatR still
    /// dispatches the public Query to it.
    /// </summary>
    internal class Handler : IRequestHandler<Query, IList<DealerListForSyncItem>>
    {
        private readonly IDealerRepository _repo;
        private readonly IRepository<UserAccount> _userAccountRepo;

        public Handler(IDealerRepository repo, IRepository<UserAccount> userAccountRepo)
        {
            _repo = repo;
            _userAccountRepo = userAccountRepo;
        }

        public async Task<IList<DealerListForSyncItem>> Handle(Query request, CancellationToken cancellationToken)
        {
            var user = await _userAccountRepo.Items
                .Where(x => x.Auth0Id == request.Auth0Id)
                .FirstOrDefaultAsync(cancellationToken);
            NotFoundException.ThrowIfNull(user, "A user account with the specified ID was not found.");

            // The repository is keyed by UserAccountId, not by the Auth0 id.
            return await _repo.GetDealerListForSyncAsync(user.UserAccountId, request.Request, cancellationToken);
        }
    }
}
