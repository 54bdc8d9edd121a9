/*
 * Deletes one notification by id: the handler loads it with its district, role and zone link
 * collections, checks for null, and passes it to the repository's DeleteAsync. The returned Unit
 * carries no data.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Notifications.Commands;

public static class DeleteNotification
{
    public record Command(int NotificationId) : IRequest<Unit>;

    public class Handler(INotificationsRepository notificationsRepository) : IRequestHandler<Command, Unit>
    {
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {

            // The three link collections are included so the entity handed to DeleteAsync carries
            // its child rows along with it.
            var notification = await notificationsRepository.Items
            .Include(x => x.NotificationDistricts)
            .Include(x => x.NotificationRoles)
            .Include(x => x.NotificationZones)
            .FirstOrDefaultAsync(n => n.NotificationId == request.NotificationId, cancellationToken);

            NotFoundException.ThrowIfNull(notification, "A notification with the specified ID was not found.");

            await notificationsRepository.DeleteAsync(notification, cancellationToken);

            return Unit.Value;
        }
    }
}
