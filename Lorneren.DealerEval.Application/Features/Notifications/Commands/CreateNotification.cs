/*
 * Creates a notification from a MediatR command: the handler maps the command to a Notification
 * entity, adds it, saves, and maps the saved entity to a view model. The Validator runs the shared
 * NotificationCommandServerValidator on the whole command and adds two date rules of its own.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Notifications.Commands;

public static class CreateNotification
{
    public record Command : INotificationCommand, IRequest<NotificationViewModel>
    {
        public string Message { get; set; } = null!;
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        public int NotificationSeverityId { get; set; }
        public int CreatedByUserAccountId { get; set; }
        public int BusinessUnitId { get; set; }
        public List<int> ZoneIds { get; set; } = [];
        public List<int> RoleIds { get; set; } = [];
        public List<int> DistrictIds { get; set; } = [];
    }

    public class Handler(AutoMapper.IMapper mapper, INotificationsRepository notificationsRepository) : IRequestHandler<Command, NotificationViewModel>
    {
        public async Task<NotificationViewModel> Handle(Command command, CancellationToken cancellationToken)
        {
            var newNotification = mapper.Map<Notification>(command);

            notificationsRepository.Add(newNotification);

            // The view model is mapped only after the save, so it is built from the entity as it
            // stands once saved.
            await notificationsRepository.SaveChangesAsync(cancellationToken);

            return mapper.Map<NotificationViewModel>(newNotification);
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator(IRepository<Zone> zonesRepository, IRepository<District> districtsRepository, IRepository<Role> rolesRepository, TimeProvider timeProvider)
        {
            // Today is read once, when the validator is built, from the injected TimeProvider in
            // UTC, and both date rules compare against this fixed value.
            var today = DateOnly.FromDateTime(timeProvider.GetUtcNow().DateTime);

            RuleFor(x => x)
                .SetValidator(new NotificationCommandServerValidator(zonesRepository, districtsRepository, rolesRepository));

            // Only the calendar date counts: DateOnly.FromDateTime drops the time, so a start at
            // any hour of today's UTC date passes, while any time on yesterday's date fails.
            RuleFor(x => DateOnly.FromDateTime(x.StartDateUtc))
                .GreaterThanOrEqualTo(x => today)
                .WithMessage("Start Date must be today or later.");

            RuleFor(x => DateOnly.FromDateTime(x.EndDateUtc))
                .GreaterThanOrEqualTo(x => today)
                .WithMessage("End Date must be today or later.");
        }
    }
}
