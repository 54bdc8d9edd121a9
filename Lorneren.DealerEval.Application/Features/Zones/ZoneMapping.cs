/*
 * Configures AutoMapper to turn a Zone entity into a ZoneViewModel, mapping ZoneId to Id and
 * ZoneName to Name explicitly because the names differ and would not match by convention.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Zones;

public class ZoneMapping : Profile
{
    public ZoneMapping()
    {
        CreateMap<Zone, ZoneViewModel>()
            .ForMember(dest => dest.Id, opts => opts.MapFrom(src => src.ZoneId))
            .ForMember(dest => dest.Name, opts => opts.MapFrom(src => src.ZoneName));
    }
}
