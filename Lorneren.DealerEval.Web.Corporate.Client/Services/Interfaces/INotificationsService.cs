/*
 * Declares notification operations. Create and update take command objects and return a view model
 * inside an ApiResult, delete takes an integer id, and search returns a paged list model.
 */
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Queries;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface INotificationsService
{
    Task<ApiResult<NotificationViewModel>> CreateNotificationAsync(CreateNotification.Command command, CancellationToken cancellationToken);
    Task<ApiResult<NotificationViewModel>> UpdateNotificationAsync(UpdateNotification.Command command, CancellationToken cancellationToken);
    /// <summary>
    /// Returns a bare Task, so callers receive no result object from a delete.
    /// </summary>
    Task DeleteNotificationAsync(int notificationId, CancellationToken cancellationToken);
    Task<PagedResult<NotificationListViewModel>> SearchAsync(GetNotificationViews.Query request, CancellationToken cancellationToken);
}
