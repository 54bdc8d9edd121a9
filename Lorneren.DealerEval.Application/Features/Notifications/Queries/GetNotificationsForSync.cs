/*
 * Returns a user's notification list for syncing, keyed by an Auth0 identifier. The handler first
 * looks up the local user account with that Auth0Id. It throws NotFoundException if there is none.
 * It then asks the notifications repository for the list using the account's numeric
 * UserAccountId.
 */
namespace Lorneren.DealerEval.Application.Features.Notifications.Queries;

using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using MediatR;
using Microsoft.EntityFrameworkCore;

public static class GetNotificationsForSync
{
    public record Query(string Auth0Id)
        : IRequest<IList<NotificationListForSyncItem>>;

    public class Handler : IRequestHandler<Query, IList<NotificationListForSyncItem>>
    {
        private readonly INotificationsRepository _repo;
        private readonly IRepository<UserAccount> _userAccountRepo;

        public Handler(INotificationsRepository repo, IRepository<UserAccount> userAccountRepo)
        {
            _repo = repo;
            _userAccountRepo = userAccountRepo;
        }

        public async Task<IList<NotificationListForSyncItem>> Handle(Query request, CancellationToken cancellationToken)
        {
            // This runs as a database query, and if several accounts share the Auth0Id, the first
            // one returned is used.
            var user = await _userAccountRepo.Items
                .Where(x => x.Auth0Id == request.Auth0Id)
                .FirstOrDefaultAsync(cancellationToken);

            NotFoundException.ThrowIfNull(user, "A user account with the specified ID was not found.");

            // The repository takes the internal account key, not the Auth0 identifier, which is
            // why the lookup above comes first.
            return await _repo.GetNotificationListForSyncAsync(user.UserAccountId, cancellationToken);
        }
    }
}
