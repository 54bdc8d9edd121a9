/*
 * Maps notification create, search, update and delete, plus the dealer app's sync down, under one
 * authorized group. The creator comes from the caller's user account id in the claims, and the
 * updated notification comes from the path. Both are written over whatever the body carried.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Features.Notifications.Commands;
using Lorneren.DealerEval.Application.Features.Notifications.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

/// <summary>Notifications: the corporate client's INotificationsService and the dealer app's notification sync down.</summary>
public static class NotificationEndpoints
{
    public static void MapNotificationEndpoints(this IEndpointRouteBuilder app)
    {
        var notifications = app.MapGroup("api/notifications").RequireAuthorization();

        // The record copy sets CreatedByUserAccountId from the claims, overriding any value in the
        // body.
        notifications.MapPost("", (CreateNotification.Command command, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(command with { CreatedByUserAccountId = user.GetUserAccountId() }, cancellationToken));

        notifications.MapPost("search", (GetNotificationViews.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        // The int constraint keeps a non-numeric segment from matching these update and delete
        // routes.
        notifications.MapPut("{id:int}", (int id, UpdateNotification.Command command, ISender sender, CancellationToken cancellationToken) =>
        {
            // The command is mutated rather than copied, so the path id replaces any
            // NotificationId sent in the body.
            command.NotificationId = id;
            return sender.SendApiAsync(command, cancellationToken);
        });

        notifications.MapDelete("{id:int}", (int id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new DeleteNotification.Command(id), cancellationToken));

        // The dealer app's sync down.
        notifications.MapGet("sync/down", (ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetNotificationsForSync.Query(user.GetAuth0Id()), cancellationToken));
    }
}
