/*
 * AutoMapper profile that turns a District entity into a DistrictViewModel, renaming its key and
 * name and taking the zone name from the related Zone.
 */
using AutoMapper;

using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;


namespace Lorneren.DealerEval.Application.Features.Districts;

public class DistrictMapping : Profile
{
    public DistrictMapping()
    {

        // Members not configured here, such as ZoneId and Type, are left to AutoMapper's same-name
        // convention.
        this.CreateMap<District, DistrictViewModel>()
            .ForMember(dest => dest.Id, opts => opts.MapFrom(src => src.DistrictId))
            .ForMember(dest => dest.Name, opts => opts.MapFrom(src => src.DistrictName))
            .ForMember(dest => dest.ZoneName, opts => opts.MapFrom(src => src.Zone.ZoneName));
    }
}
