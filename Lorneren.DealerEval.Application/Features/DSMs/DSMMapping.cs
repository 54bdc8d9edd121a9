/*
 * Registers AutoMapper maps that turn two kinds of DSM list rows into DSMViewModel. Both maps
 * build the zone and district view models inline from flat id and name columns, and convert role
 * and business unit ids to SmartEnum values.
 */
using Ardalis.SmartEnum;
using AutoMapper;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.DSMs;

public class DSMMapping : Profile
{
    /// <summary>
    /// The maps are declared once here when the profile is constructed; mapping calls elsewhere
    /// rely on them.
    /// </summary>
    public DSMMapping()
    {
        // A district is produced only when both DistrictId and ZoneId are set, because
        // DistrictViewModel needs the zone id. EffectiveRoleId must hold a value known to Roles,
        // or FromValue throws. BusinessUnitIds is a comma-separated list: "1,3" becomes the units
        // with values 1 and 3, while an empty string splits into one empty element that int.Parse
        // rejects.
        _ = CreateMap<DSMList, DSMViewModel>()
            .ForMember(dest => dest.Zone, opts => opts.MapFrom(src => src.ZoneId == null
                        ? null
                        : new ZoneViewModel
                        {
                            Id = src.ZoneId.Value,
                            Name = src.ZoneName!
                        }))
            .ForMember(dest => dest.District, opts => opts.MapFrom(src => src.DistrictId == null || src.ZoneId == null
                        ? null
                        : new DistrictViewModel
                        {
                            Id = src.DistrictId.Value,
                            Name = src.DistrictName!,
                            ZoneId = src.ZoneId!.Value
                        }))
            .ForMember(dest => dest.Role, opts => opts.MapFrom(src => Ardalis.SmartEnum.SmartEnum<Roles>.FromValue(src.EffectiveRoleId!.Value)))
            .ForMember(dest => dest.LastLoginDateUtc, opts => opts.MapFrom(src => src.LastLogin))
            .ForMember(dest => dest.BusinessUnits, opts => opts.MapFrom(src => src.BusinessUnitIds!.Split(",", StringSplitOptions.None).Select(x => SmartEnum<BusinessUnits>.FromValue(int.Parse(x)))));

        // These rows carry a single BusinessUnitId, so BusinessUnits becomes a one-item list. The
        // zone, district, role and login mappings match the map above.
        _ = CreateMap<DSMListByBusinessUnit, DSMViewModel>()
            .ForMember(dest => dest.Zone, opts => opts.MapFrom(src => src.ZoneId == null
                        ? null
                        : new ZoneViewModel
                        {
                            Id = src.ZoneId.Value,
                            Name = src.ZoneName!
                        }))
            .ForMember(dest => dest.District, opts => opts.MapFrom(src => src.DistrictId == null || src.ZoneId == null
                        ? null
                        : new DistrictViewModel
                        {
                            Id = src.DistrictId.Value,
                            Name = src.DistrictName!,
                            ZoneId = src.ZoneId!.Value
                        }))
            .ForMember(dest => dest.Role, opts => opts.MapFrom(src => Ardalis.SmartEnum.SmartEnum<Roles>.FromValue(src.EffectiveRoleId!.Value)))
            .ForMember(dest => dest.LastLoginDateUtc, opts => opts.MapFrom(src => src.LastLogin))
            .ForMember(dest => dest.BusinessUnits, opts => opts.MapFrom(src => new List<BusinessUnits> { Ardalis.SmartEnum.SmartEnum<BusinessUnits>.FromValue(src.BusinessUnitId) }));
    }
}
