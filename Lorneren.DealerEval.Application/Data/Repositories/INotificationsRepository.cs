/*
 * Notification repository that extends IRepository<Notification> with three reads: one
 * notification with its child records, a paged list of NotificationListViewModel rows, and the
 * notifications to sync for a user account.
 */
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using static Lorneren.DealerEval.Application.Features.Notifications.Queries.GetNotificationViews;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface INotificationsRepository : IRepository<Notification>
    {
        Task<Notification> GetNotificationWithChildrenAsync(int notificationId, CancellationToken cancellationToken);
        /// <summary>
        /// Query here is GetNotificationViews.Query, reached through the using static directive, so
        /// its filters and paging come from that feature's request type.
        /// </summary>
        Task<PagedResult<NotificationListViewModel>> GetNotificationViewModelsAsync(Query query, CancellationToken cancellationToken);

        Task<IList<NotificationListForSyncItem>> GetNotificationListForSyncAsync(
            int userAccountId,
            CancellationToken cancellationToken);
    }
}
