using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using static Lorneren.DealerEval.Application.Features.Notifications.Queries.GetNotificationViews;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

// The members below throw until issue 10 (questionnaires, questions and notifications) writes them.
public class NotificationsRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Notification>(context, timeProvider), INotificationsRepository
{
    public Task<Notification> GetNotificationWithChildrenAsync(int notificationId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task<PagedResult<NotificationListViewModel>> GetNotificationViewModelsAsync(Query query, CancellationToken cancellationToken) =>
        throw new NotImplementedException();

    public Task<IList<NotificationListForSyncItem>> GetNotificationListForSyncAsync(int userAccountId, CancellationToken cancellationToken) =>
        throw new NotImplementedException();
}
