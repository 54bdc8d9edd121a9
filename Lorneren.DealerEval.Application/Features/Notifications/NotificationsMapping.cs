/*
 * Defines the AutoMapper profile that converts notification create and update commands into
 * Notification entities and converts notifications back into view models. District, role and zone
 * id lists on the commands become join entities on the way in and are flattened back to id
 * sequences on the way out. The update map is meant to be applied onto an existing Notification so
 * that its current join rows can be reconciled against the request.
 */
using System;
using System.Linq;

using AutoMapper;

using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

using CreateNotification = Lorneren.DealerEval.Application.Features.Notifications.Commands.CreateNotification;
using UpdateNotification = Lorneren.DealerEval.Application.Features.Notifications.Commands.UpdateNotification;

namespace Lorneren.DealerEval.Application.Features.Notifications
{
	public class NotificationsMapping : Profile
	{
		public NotificationsMapping()
		{
			// The creation time is taken from the clock when the map runs, not from the command.
			// Each join entity gets only its district, role or zone id.
			this.CreateMap<CreateNotification.Command, Notification>() //Mapping CreateCommand Requests
				.ForMember(dest => dest.CreatedDateUtc, opts => opts.MapFrom(src => DateTime.UtcNow))
				.ForMember(dest => dest.NotificationDistricts, opts => opts
					.MapFrom(src => src.DistrictIds.Select(id => new NotificationDistrict { DistrictId = id }))
				)
				.ForMember(dest => dest.NotificationRoles, opts => opts
					.MapFrom(src => src.RoleIds.Select(id => new NotificationRole { RoleId = id }))
				)
				.ForMember(dest => dest.NotificationZones, opts => opts
					.MapFrom(src => src.ZoneIds.Select(id => new NotificationZone { ZoneId = id }))
				);

			// Ignoring the creation fields leaves whatever values the destination entity already
			// holds.
			this.CreateMap<UpdateNotification.Command, Notification>()
				.ForMember(dest => dest.CreatedDateUtc, opts => opts.Ignore())
				.ForMember(dest => dest.CreatedByUserAccountId, opts => opts.Ignore())
				.ForMember(dest => dest.NotificationZones, opts => opts.MapFrom((request, notification) =>
				{
					// The second lambda argument is the destination, so this copies its current
					// zone rows before reconciling them with the request.
					var notificationZones = notification.NotificationZones.ToList();

					// Zones no longer requested are dropped, and rows for kept ids stay the same
					// instances.
					notificationZones.RemoveAll(z => !request.ZoneIds.Contains(z.ZoneId));

					// Example: existing {1,2} and request {2,3} give {2,3}, with only 3 new. A
					// repeated id such as {3,3} is added once, because the check sees the row
					// already appended.
					foreach (int zId in request.ZoneIds.Where(zId => !notificationZones.Any(z => z.ZoneId == zId)))
					{
						notificationZones.Add(new NotificationZone { ZoneId = zId, NotificationId = notification.NotificationId });
					}

					return notificationZones;
				}))
				.ForMember(dest => dest.NotificationRoles, opts => opts.MapFrom((request, notification) =>
				{
					var notificationRoles = notification.NotificationRoles.ToList();

					notificationRoles.RemoveAll(r => !request.RoleIds.Contains(r.RoleId));

					foreach (int rId in request.RoleIds.Where(rId => !notificationRoles.Any(r => r.RoleId == rId)))
					{
						notificationRoles.Add(new NotificationRole { RoleId = rId, NotificationId = notification.NotificationId });
					}

					return notificationRoles;
				}))
				.ForMember(dest => dest.NotificationDistricts, opts => opts.MapFrom((request, notification) =>
				{
					var notificationDistricts = notification.NotificationDistricts.ToList();

					notificationDistricts.RemoveAll(d => !request.DistrictIds.Contains(d.DistrictId));
					foreach (int dId in request.DistrictIds.Where(dId => !notificationDistricts.Any(d => d.DistrictId == dId)))
					{
						notificationDistricts.Add(new NotificationDistrict { DistrictId = dId, NotificationId = notification.NotificationId });
					}
					return notificationDistricts;
				}));

			// Each join collection is reduced to its ids.
			this.CreateMap<Notification, NotificationViewModel>() //Mapping GetNotification Requests
				.ForMember(dest => dest.DistrictIds, opts => opts.MapFrom(src => src.NotificationDistricts.Select(d => d.DistrictId)))
				.ForMember(dest => dest.ZoneIds, opts => opts.MapFrom(src => src.NotificationZones.Select(z => z.ZoneId)))
				.ForMember(dest => dest.RoleIds, opts => opts.MapFrom(src => src.NotificationRoles.Select(r => r.RoleId)));

			// Id and Date have different names in the view model, so they are mapped explicitly.
			this.CreateMap<NotificationListViewModel, NotificationViewModel>()
				.ForMember(dest => dest.NotificationId, opts => opts.MapFrom(src => src.Id))
				.ForMember(dest => dest.StartDateUtc, opts => opts.MapFrom(src => src.Date));
		}
	}
}
