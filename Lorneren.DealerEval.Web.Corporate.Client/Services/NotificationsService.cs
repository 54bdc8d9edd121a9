/*
 * Creates, updates, deletes and searches notifications through the web API. Create and update
 * return the ApiResult envelope exactly as read. An error status whose body is a JSON envelope
 * therefore still reaches the caller as a result object. Delete and search throw
 * HttpRequestException on a non-success status instead.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using static Lorneren.DealerEval.Application.Features.Notifications.Commands.CreateNotification;
using UpdateNotification = Lorneren.DealerEval.Application.Features.Notifications.Commands.UpdateNotification;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using static Lorneren.DealerEval.Application.Features.Notifications.Queries.GetNotificationViews;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class NotificationsService(HttpClient client)
    : INotificationsService
{
    private readonly HttpClient _client = client;

    public async Task<ApiResult<NotificationViewModel>> CreateNotificationAsync(
        Command command,
        CancellationToken cancellationToken)
    {
        // Call the API endpoint
        var response = await _client.PostAsJsonAsync(
            "api/notifications",
            command,
            cancellationToken);

        // A JSON null body makes this return null, so callers should check for null before reading
        // the envelope.
        return await response.Content.ReadFromJsonAsync<ApiResult<NotificationViewModel>>(cancellationToken);
    }

    public async Task<ApiResult<NotificationViewModel>> UpdateNotificationAsync(
        UpdateNotification.Command command,
        CancellationToken cancellationToken)
    {
        // The route is built from the command's NotificationId, so the URL and the body carry the
        // same id.
        var response = await _client.PutAsJsonAsync(
            ApiRoutes.Notifications.Update(command.NotificationId),
            command,
            cancellationToken);

        return await response.Content.ReadFromJsonAsync<ApiResult<NotificationViewModel>>(cancellationToken);
    }

    /// <summary>
    /// Notifications are addressed by an int id, while evaluations and questionnaires here use Guid
    /// ids.
    /// </summary>
    public async Task DeleteNotificationAsync(
        int notificationId,
        CancellationToken cancellationToken)
    {
        var response = await _client.DeleteAsync(
            ApiRoutes.Notifications.Delete(notificationId),
            cancellationToken);
        
        // Nothing is returned, so the status check is the only signal of failure.
        response.EnsureSuccessStatusCode();
    }
    
    public async Task<PagedResult<NotificationListViewModel>> SearchAsync(
        Query request,
        CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync(
            "api/notifications/search",
            request,
            cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<NotificationListViewModel>>>(cancellationToken);

        // Returns an empty page when the body or its Data is null.
        return result?.Data ?? new();
    }
}
