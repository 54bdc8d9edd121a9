/*
 * Registers AutoMapper maps that turn two DBM list row shapes into the same DBMViewModel. Both
 * maps build a nested ZoneViewModel from the flat zone id and name, feed LastLogin into
 * LastLoginDateUtc, and copy the four compliance counts. They differ only in how business units
 * are produced.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorneren.DealerEval.Application.Features.DBMs;
public class DBMMapping : Profile
{

    public DBMMapping()
    {
        // BusinessUnitIds is a comma-separated string: each piece goes through int.Parse, then
        // SmartEnum FromValue, so "1,3" yields the units with values 1 and 3.
        // StringSplitOptions.None keeps empty pieces, so an empty piece fails in int.Parse, and a
        // value with no matching unit fails in FromValue.
        CreateMap<DBMList, DBMViewModel>()
            .ForMember(dest => dest.Zone, opts => opts.MapFrom(src => new ZoneViewModel()
            {
                Id = src.ZoneId,
                Name = src.ZoneName
            }))
            .ForMember(dest => dest.LastLoginDateUtc, opts => opts.MapFrom(src => src.LastLogin))
            .ForMember(dest => dest.Compliant, opts => opts.MapFrom(src => src.Compliant))
            .ForMember(dest => dest.NotCompliant, opts => opts.MapFrom(src => src.NotCompliant))
            .ForMember(dest => dest.Override, opts => opts.MapFrom(src => src.Override))
            .ForMember(dest => dest.NoRecord, opts => opts.MapFrom(src => src.NoRecord))
            .ForMember(dest => dest.BusinessUnits, opts => opts.MapFrom(src => src.BusinessUnitIds.Split(",", StringSplitOptions.None).Select(x => Ardalis.SmartEnum.SmartEnum<Domain.Data.Server.Enums.BusinessUnits>.FromValue(int.Parse(x)))));

        // Each row here carries one BusinessUnitId, so the view model gets a one-element list.
        CreateMap<DBMListByBusinessUnit, DBMViewModel>()
            .ForMember(dest => dest.Zone, opts => opts.MapFrom(src => new ZoneViewModel()
            {
                Id = src.ZoneId,
                Name = src.ZoneName
            }))
            .ForMember(dest => dest.LastLoginDateUtc, opts => opts.MapFrom(src => src.LastLogin))
            .ForMember(dest => dest.Compliant, opts => opts.MapFrom(src => src.Compliant))
            .ForMember(dest => dest.NotCompliant, opts => opts.MapFrom(src => src.NotCompliant))
            .ForMember(dest => dest.Override, opts => opts.MapFrom(src => src.Override))
            .ForMember(dest => dest.NoRecord, opts => opts.MapFrom(src => src.NoRecord))
            .ForMember(dest => dest.BusinessUnits, opts => opts.MapFrom(src => new List<Domain.Data.Server.Enums.BusinessUnits> { Ardalis.SmartEnum.SmartEnum<Domain.Data.Server.Enums.BusinessUnits>.FromValue(src.BusinessUnitId) }));
    }

}
