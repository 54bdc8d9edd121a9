/*
 * Copies dealer list rows into dealer view models for display. Most members carry over unchanged,
 * but the source PostalCode becomes Zip. The comma-separated BusinessUnitIds string becomes a
 * sequence of BusinessUnits values. The map is declared in the profile's constructor, so it is in
 * place as soon as the profile is loaded into an AutoMapper configuration, before any Map call
 * uses it.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Dealers;

/// <summary>
/// An AutoMapper profile holding a single map, from DealerList to DealerViewModel.
/// </summary>
public class DealerMapping : Profile
{
    public DealerMapping()
    {
        // Only the Zip and BusinessUnits members differ from plain same-name copying. For
        // BusinessUnits, the ids are split on commas, each part goes through int.Parse, and
        // BusinessUnits.FromValue turns the number into a value. For example, "2,5" yields
        // FromValue(2) and then FromValue(5). StringSplitOptions.None keeps empty parts, and
        // int.Parse throws on any part that is not an integer. So an empty string, a doubled comma
        // such as "2,,5", or stray spaces make the mapping fail rather than skip that entry.
        CreateMap<DealerList, DealerViewModel>()
            .ForMember(dest => dest.DealerId, opts => opts.MapFrom(src => src.DealerId))
            .ForMember(dest => dest.DealerName, opts => opts.MapFrom(src => src.DealerName))
            .ForMember(dest => dest.Level, opts => opts.MapFrom(src => src.Level))
            .ForMember(dest => dest.SalesZoneName, opts => opts.MapFrom(src => src.SalesZoneName))
            .ForMember(dest => dest.SalesDistrictName, opts => opts.MapFrom(src => src.SalesDistrictName))
            .ForMember(dest => dest.DbmZoneName, opts => opts.MapFrom(src => src.DbmZoneName))
            .ForMember(dest => dest.DbmDistrictName, opts => opts.MapFrom(src => src.DbmDistrictName))
            .ForMember(dest => dest.PrincipalName, opts => opts.MapFrom(src => src.PrincipalName))
            .ForMember(dest => dest.EmailAddress, opts => opts.MapFrom(src => src.EmailAddress))
            .ForMember(dest => dest.PhoneNumber, opts => opts.MapFrom(src => src.PhoneNumber))
            .ForMember(dest => dest.Address, opts => opts.MapFrom(src => src.Address))
            .ForMember(dest => dest.City, opts => opts.MapFrom(src => src.City))
            .ForMember(dest => dest.State, opts => opts.MapFrom(src => src.State))
            .ForMember(dest => dest.Zip, opts => opts.MapFrom(src => src.PostalCode))
            .ForMember(dest => dest.BusinessUnits,
                opts => opts.MapFrom(src => src.BusinessUnitIds.Split(',', StringSplitOptions.None)
                    .Select(x => BusinessUnits.FromValue(int.Parse(x))))) // Dealers can have multiple BU. API returns them as string of ids splitted by comma
            .ForMember(dest => dest.PhotoLargeUrl, opts => opts.MapFrom(src => src.PhotoLargeUrl))
            .ForMember(dest => dest.PhotoSmallUrl, opts => opts.MapFrom(src => src.PhotoSmallUrl))
            .ForMember(dest => dest.DealerComplianceStatusId, opts => opts.MapFrom(src => src.DealerComplianceStatusId))
            .ForMember(dest => dest.DealerStatusDisplay, opts => opts.MapFrom(src => src.DealerStatusDisplay))
            .ForMember(dest => dest.DbmComplianceStatusId, opts => opts.MapFrom(src => src.DbmComplianceStatusId))
            .ForMember(dest => dest.DsmComplianceStatusId, opts => opts.MapFrom(src => src.DsmComplianceStatusId))
            .ForMember(dest => dest.DbmStatusDisplay, opts => opts.MapFrom(src => src.DbmStatusDisplay))
            .ForMember(dest => dest.DsmStatusDisplay, opts => opts.MapFrom(src => src.DsmStatusDisplay))
            .ForMember(dest => dest.LatestDbmEvaluationStatusDateUtc, opts => opts.MapFrom(src => src.LatestDbmEvaluationStatusDateUtc))
            .ForMember(dest => dest.LatestDbmCompletedDateUtc, opts => opts.MapFrom(src => src.LatestDbmCompletedDateUtc))
            .ForMember(dest => dest.LatestDsmEvaluationStatusDateUtc, opts => opts.MapFrom(src => src.LatestDsmEvaluationStatusDateUtc))
            .ForMember(dest => dest.LatestDsmCompletedDateUtc, opts => opts.MapFrom(src => src.LatestDsmCompletedDateUtc))
            .ForMember(dest => dest.LatestCompliantDbmEvaluationDateUtc, opts => opts.MapFrom(src => src.LatestCompliantDbmEvaluationDateUtc))
            .ForMember(dest => dest.LatestCompliantDsmEvaluationDateUtc, opts => opts.MapFrom(src => src.LatestCompliantDsmEvaluationDateUtc));
    }
}
