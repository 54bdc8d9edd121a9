/*
 * Defines a MediatR query that carries paging, ordering and filter values for a notification list,
 * and a handler that passes the whole query object to the notifications repository. The repository
 * builds the paged result, so the handler adds no logic of its own.
 */
namespace Lorneren.DealerEval.Application.Features.Notifications.Queries;

using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using MediatR;

public static class GetNotificationViews
{
    public record Query : IRequest<PagedResult<NotificationListViewModel>>
    {
        public int PageSize { get; set; }

        public int PageStart { get; set; }

        public string? OrderBy { get; set; }

        public int? BusinessUnitId { get; set; }

        /// <summary>
        /// The zone, role and district filters start as empty lists rather than null.
        /// </summary>
        public List<int> ZoneIds { get; set; } = new();

        public List<int> RoleIds { get; set; } = new();

        public List<int> DistrictIds { get; set; } = new();

        public DateTime? MinimumStartDateUtc {  get; set; }

        public DateTime? MaximumStartDateUtc { get; set; }
    }

    public class Handler : IRequestHandler<Query, PagedResult<NotificationListViewModel>>
    {
        private readonly INotificationsRepository _notificationsRepository;

        public Handler(INotificationsRepository notificationsRepository)
        {
            _notificationsRepository = notificationsRepository;
        }

        public Task<PagedResult<NotificationListViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            // Any filter property added to the query must also be read by the repository, because
            // the handler does no mapping or checking.
            return _notificationsRepository.GetNotificationViewModelsAsync(request, cancellationToken);
        }
    }
}
