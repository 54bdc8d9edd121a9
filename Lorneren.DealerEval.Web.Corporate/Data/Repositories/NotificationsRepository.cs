using System.Linq.Expressions;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Microsoft.EntityFrameworkCore;
using static Lorneren.DealerEval.Application.Features.Notifications.Queries.GetNotificationViews;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class NotificationsRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Notification>(context, timeProvider), INotificationsRepository
{
    /// <summary>The notification with its zones, roles and districts, tracked (UpdateNotification maps the command onto it).</summary>
    public async Task<Notification> GetNotificationWithChildrenAsync(int notificationId, CancellationToken cancellationToken)
    {
        var notification = await Set.AsTracking()
            .Include(n => n.NotificationZones)
            .Include(n => n.NotificationRoles)
            .Include(n => n.NotificationDistricts)
            .FirstOrDefaultAsync(n => n.NotificationId == notificationId, cancellationToken);
        NotFoundException.ThrowIfNull(notification, "A notification with the specified ID was not found.");
        return notification;
    }

    /// <summary>
    /// The notifications of the query's business unit whose start falls in its date range and whose audience takes in
    /// the chosen roles, zones and districts (a notification without any of them is for all), sorted by the column
    /// the list's header names ("Date", "Role", "Zone", "District", "Severity", "Message") and paged.
    /// Roles, zones and districts come as "id|name,id|name" (null: all), as NotificationListViewModel reads them.
    /// </summary>
    public async Task<PagedResult<NotificationListViewModel>> GetNotificationViewModelsAsync(Query query, CancellationToken cancellationToken)
    {
        var notifications = Set.AsQueryable();
        if (query.BusinessUnitId.HasValue)
        {
            notifications = notifications.Where(n => n.BusinessUnitId == query.BusinessUnitId);
        }

        if (query.MinimumStartDateUtc.HasValue)
        {
            notifications = notifications.Where(n => n.StartDateUtc >= query.MinimumStartDateUtc);
        }

        if (query.MaximumStartDateUtc.HasValue)
        {
            notifications = notifications.Where(n => n.StartDateUtc <= query.MaximumStartDateUtc);
        }

        if (query.RoleIds.Count > 0)
        {
            notifications = notifications.Where(n => !n.NotificationRoles.Any() || n.NotificationRoles.Any(r => query.RoleIds.Contains(r.RoleId)));
        }

        if (query.ZoneIds.Count > 0)
        {
            notifications = notifications.Where(n => !n.NotificationZones.Any() || n.NotificationZones.Any(z => query.ZoneIds.Contains(z.ZoneId)));
        }

        if (query.DistrictIds.Count > 0)
        {
            notifications = notifications.Where(n => !n.NotificationDistricts.Any() || n.NotificationDistricts.Any(d => query.DistrictIds.Contains(d.DistrictId)));
        }

        // Roles, zones and districts sort by the first name in their list (none: all, first).
        var sortArgs = query.OrderBy?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? [];
        Expression<Func<Notification, object>> orderBy = sortArgs.FirstOrDefault()?.ToLower() switch
        {
            "role" => n => n.NotificationRoles.OrderBy(r => r.Role.RoleName).Select(r => r.Role.RoleName).FirstOrDefault(),
            "zone" => n => n.NotificationZones.OrderBy(z => z.Zone.ZoneName).Select(z => z.Zone.ZoneName).FirstOrDefault(),
            "district" => n => n.NotificationDistricts.OrderBy(d => d.District.DistrictName).Select(d => d.District.DistrictName).FirstOrDefault(),
            "severity" => n => n.NotificationSeverityId,
            "message" => n => n.Message,
            _ => n => n.StartDateUtc,
        };
        notifications = sortArgs.LastOrDefault()?.ToLower() == "descending" ? notifications.OrderByDescending(orderBy) : notifications.OrderBy(orderBy);

        var items = notifications.Select(n => new NotificationListViewModel
        {
            Id = n.NotificationId,
            BusinessUnitId = n.BusinessUnitId,
            NotificationSeverityId = n.NotificationSeverityId,
            EndDateUtc = n.EndDateUtc,
            Date = n.StartDateUtc,
            Author = n.CreatedByUserAccount.FirstName + " " + n.CreatedByUserAccount.LastName,
            Message = n.Message,
            RoleData = n.NotificationRoles.Any()
                ? string.Join(",", n.NotificationRoles.OrderBy(r => r.Role.RoleName).Select(r => r.RoleId + "|" + r.Role.RoleName))
                : null,
            ZoneData = n.NotificationZones.Any()
                ? string.Join(",", n.NotificationZones.OrderBy(z => z.Zone.ZoneName).Select(z => z.ZoneId + "|" + z.Zone.ZoneName))
                : null,
            DistrictData = n.NotificationDistricts.Any()
                ? string.Join(",", n.NotificationDistricts.OrderBy(d => d.District.DistrictName).Select(d => d.DistrictId + "|" + d.District.DistrictName))
                : null,
        });

        return await items.ToPagedResultAsync(query.PageStart, query.PageSize, cancellationToken);
    }

    /// <summary>
    /// The notifications a user account sees today: of one of its business units, and for all roles, zones and districts
    /// or for one of its roles, its zone and its district; started and not yet ended.
    /// </summary>
    public async Task<IList<NotificationListForSyncItem>> GetNotificationListForSyncAsync(int userAccountId, CancellationToken cancellationToken)
    {
        var today = timeProvider.GetUtcNow().UtcDateTime.Date;
        var account = Context.UserAccounts.Where(u => u.UserAccountId == userAccountId);
        return await Set
            .Where(n => n.StartDateUtc < today.AddDays(1) && n.EndDateUtc >= today)
            .Where(n => account.Any(u =>
                u.UserAccountBusinessUnits.Any(b => b.BusinessUnitId == n.BusinessUnitId)
                && (!n.NotificationRoles.Any() || n.NotificationRoles.Any(r => u.UserAccountRoles.Any(ur => ur.RoleId == r.RoleId)))
                && (!n.NotificationZones.Any() || n.NotificationZones.Any(z => z.ZoneId == u.ZoneId))
                && (!n.NotificationDistricts.Any() || n.NotificationDistricts.Any(d => d.DistrictId == u.DistrictId))))
            .OrderBy(n => n.StartDateUtc)
            .Select(n => new NotificationListForSyncItem
            {
                NotificationId = n.NotificationId,
                Message = n.Message,
                StartDateUtc = n.StartDateUtc,
                EndDateUtc = n.EndDateUtc,
                BusinessUnitId = n.BusinessUnitId,
                NotificationSeverityId = n.NotificationSeverityId,
            })
            .ToListAsync(cancellationToken);
    }
}
