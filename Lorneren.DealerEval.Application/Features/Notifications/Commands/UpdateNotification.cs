/*
 * Updates an existing notification from a MediatR command: the handler loads the notification with
 * its children, copies the command onto that loaded instance, saves, and maps the result to a view
 * model. The Validator applies the same shared server validator and the same two today-or-later
 * date rules as the create command.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Notifications.Commands;

public static class UpdateNotification
{
    /// <summary>
    /// Unlike the create command, this one carries NotificationId to pick the row and has no
    /// CreatedByUserAccountId.
    /// </summary>
    public class Command : INotificationCommand, IRequest<NotificationViewModel>
    {
        public int NotificationId { get; set; }
        public string Message { get; set; } = null!;
        public DateTime StartDateUtc { get; set; }
        public DateTime EndDateUtc { get; set; }
        public int NotificationSeverityId { get; set; }
        public int BusinessUnitId { get; set; }
        public List<int> ZoneIds { get; set; } = [];
        public List<int> RoleIds { get; set; } = [];
        public List<int> DistrictIds { get; set; } = [];
    }

    public class Handler : IRequestHandler<Command, NotificationViewModel>
    {
        private readonly AutoMapper.IMapper _mapper;
        private readonly INotificationsRepository _notificationsRepository;

        public Handler(AutoMapper.IMapper mapper, INotificationsRepository notificationsRepository)
        {
            _mapper = mapper;
            _notificationsRepository = notificationsRepository;
        }

        public async Task<NotificationViewModel> Handle(Command request, CancellationToken cancellationToken)
        {
            var notification = await _notificationsRepository.GetNotificationWithChildrenAsync(request.NotificationId, cancellationToken);

            // This Map overload writes into the existing notification instead of creating a new
            // one, so the later SaveChangesAsync persists changes to the loaded entity and no Add
            // is called.
            _mapper.Map(request, notification);

            await _notificationsRepository.SaveChangesAsync(cancellationToken);

            return _mapper.Map<NotificationViewModel>(notification);
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator(IRepository<Zone> zonesRepository, IRepository<District> districtsRepository, IRepository<Role> rolesRepository, TimeProvider timeProvider)
        {
            // Today is fixed once per validator instance from the injected TimeProvider, and only
            // the date part of each UTC value is compared to it.
            var today = DateOnly.FromDateTime(timeProvider.GetUtcNow().DateTime);

            RuleFor(x => x)
                .SetValidator(new NotificationCommandServerValidator(zonesRepository, districtsRepository, rolesRepository));

            RuleFor(x => DateOnly.FromDateTime(x.StartDateUtc))
                .GreaterThanOrEqualTo(x => today)
                .WithMessage("Start Date must be today or later.");

            RuleFor(x => DateOnly.FromDateTime(x.EndDateUtc))
                .GreaterThanOrEqualTo(x => today)
                .WithMessage("End Date must be today or later.");

        }
    }
}
