/*
 * Validates notification add/edit commands in two layers. The client validator checks shape only:
 * positive ids, a non-empty message and dates, an end after the start, and positive entries in the
 * zone, district and role id lists. The server validator runs all of those rules through a nested
 * validator. It then checks the business unit and severity ids against their smart enum
 * definitions and queries repositories to confirm that every listed zone, district and role
 * exists. The repository checks run only for non-empty lists.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Notifications.Models;
using Lorneren.DealerEval.Application.Features.UserAccounts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Notifications.Commands
{
    public class NotificationCommandClientValidator : AbstractValidator<INotificationCommand>
    {
        public NotificationCommandClientValidator()
        {
            RuleFor(c => c.BusinessUnitId)
                .Must(HavePositiveValue)
                .WithMessage("Business Unit required");

            RuleFor(c => c.NotificationSeverityId)
                .Must(HavePositiveValue)
                .WithMessage("Severity required");

            RuleFor(c => c.Message)
                .NotEmpty()
                .WithMessage("Message required");

            RuleFor(c => c.StartDateUtc)
                .NotEmpty()
                .WithMessage("Start Date required");

            RuleFor(c => c.EndDateUtc)
                .NotEmpty()
                .WithMessage("End Date required");
            
            // Comparison is strict, so an end date equal to the start date fails; a default start
            // date is also caught by the NotEmpty rule above.
            RuleFor(c => c.EndDateUtc)
                .Must(BeGreaterThanStartDate)
                .WithMessage("End Date must be after valid Start Date");

            // An empty list passes because All over no elements is true, so each id list may be
            // left empty.
            RuleFor(c => c.ZoneIds)
                .Must(AllHavePositiveValues)
                .WithMessage("Invalid Id");
            
            RuleFor(c => c.DistrictIds)
                .Must(AllHavePositiveValues)
                .WithMessage("Invalid Id");
            
            RuleFor(c => c.RoleIds)
                .Must(AllHavePositiveValues)
                .WithMessage("Invalid Id");
        }

        private bool BeGreaterThanStartDate(INotificationCommand command, DateTime endDate)
        {
            return endDate > command.StartDateUtc;
        }

        /// <summary>
        /// Returns true only when each id is greater than zero; for [3, 0] the zero fails the whole
        /// list.
        /// </summary>
        private bool AllHavePositiveValues(List<int> values)
        {
            return values.All(HavePositiveValue);
        }

        private bool HavePositiveValue(int value)
        {
            return value > 0;
        }
    }

    public class NotificationCommandServerValidator : AbstractValidator<INotificationCommand>
    {
        private readonly IRepository<Zone> _zonesRepository;
        private readonly IRepository<District> _districtsRepository;
        private readonly IRepository<Role> _rolesRepository;

        public NotificationCommandServerValidator(IRepository<Zone> zonesRepository, IRepository<District> districtsRepository, IRepository<Role> rolesRepository)
        {
            _zonesRepository = zonesRepository;
            _districtsRepository = districtsRepository;
            _rolesRepository = rolesRepository;

            // Applies every client rule to the whole command, so server validation reports shape
            // errors alongside existence errors.
            RuleFor(c => c).SetValidator(new NotificationCommandClientValidator());

            RuleFor(c => c.BusinessUnitId)
                .Must(BeValid<BusinessUnits>)
                .WithMessage("Business Unit not found");

            RuleFor(c => c.NotificationSeverityId)
                .Must(BeValid<NotificationSeverities>)
                .WithMessage("Notification Severity not found");
            
            // Skips the repository query when the list is empty, so no existence check runs for an
            // empty list.
            When(c => c.ZoneIds.Any(), () =>
            {
                RuleFor(c => c.ZoneIds)
                    .MustAsync(ZonesAllExistAsync)
                    .WithMessage("Zone not found");
            });
            
            When(c => c.DistrictIds.Any(), () =>
            {
                RuleFor(c => c.DistrictIds)
                    .MustAsync(DistrictsAllExistAsync)
                    .WithMessage("District not found");            
            });
            
            When(c => c.RoleIds.Any(), () =>
            {
                RuleFor(c => c.RoleIds)
                    .MustAsync(RolesAllExistAsync)
                    .WithMessage("Role not found");            
            });
        }

        /// <summary>
        /// Accepts the id only if it equals the Value of one of the smart enum's defined instances.
        /// </summary>
        private bool BeValid<TSmartEnum>(int id) where TSmartEnum : Ardalis.SmartEnum.SmartEnum<TSmartEnum>
        {
            return Ardalis.SmartEnum.SmartEnum<TSmartEnum>.List.Select(x => x.Value).Contains(id);
        }

        /// <summary>
        /// Loads the zones whose ZoneId is in the list and passes only when the row count equals
        /// the id count; for ids [3, 7] with only zone 3 stored, 1 differs from 2 and the rule
        /// fails.
        /// </summary>
        private async Task<bool> ZonesAllExistAsync(List<int> zoneIds, CancellationToken cancellationToken)
        {
            var zones = await _zonesRepository.ToListAsync(z => zoneIds.Contains(z.ZoneId), cancellationToken);
            var zonesAllExist = zones.Count == zoneIds.Count;

            return zonesAllExist;
        }
            
        /// <summary>
        /// Same count comparison as the zone check, against districts by DistrictId.
        /// </summary>
        private async Task<bool> DistrictsAllExistAsync(List<int> districtIds, CancellationToken cancellationToken)
        {
            var districts = await _districtsRepository.ToListAsync(d => districtIds.Contains(d.DistrictId), cancellationToken);
            var districtsAllExist = districts.Count == districtIds.Count;

            return districtsAllExist;
        }
        
        /// <summary>
        /// Same count comparison, against roles by RoleId.
        /// </summary>
        private async Task<bool> RolesAllExistAsync(List<int> roleIds, CancellationToken cancellationToken)
        {
            var roles = await _rolesRepository.ToListAsync(r => roleIds.Contains(r.RoleId), cancellationToken);
            var rolesAllExist = roles.Count == roleIds.Count;

            return rolesAllExist;
        }
    }
}
