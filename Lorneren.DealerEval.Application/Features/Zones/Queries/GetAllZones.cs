/*
 * Returns every zone as a ZoneViewModel list for a parameterless MediatR query. All Zone rows are
 * loaded with no filtering, ordering or paging. AutoMapper then converts the list, so its
 * Zone-to-ZoneViewModel configuration decides which fields appear.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Lorneren.DealerEval.Application.Data.Repositories;
using MediatR;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Microsoft.EntityFrameworkCore;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Application.Features.Zones.Queries;

public static class GetAllZones
{
    public record Query : IRequest<List<ZoneViewModel>>;

    public class Handler(IMapper mapper, IRepository<Zone> zonesRepository) : IRequestHandler<Query, List<ZoneViewModel>>
    {
	    private readonly IMapper _mapper = mapper;
        private readonly IRepository<Zone> _zonesRepository = zonesRepository;

	    public async Task<List<ZoneViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            // Rows are materialised before mapping, so the mapping runs in memory and is not
            // translated into SQL.
            var result = await _zonesRepository.Items
	            .ToListAsync(cancellationToken);
            
            return _mapper.Map<List<ZoneViewModel>>(result);
        }
    }
}
