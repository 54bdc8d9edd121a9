/*
 * Lists districts, with their zone loaded, as DistrictViewModels, optionally limited to a set of
 * zone ids. The validator checks that every zone id is positive and exists before the handler runs
 * the query. An empty ZoneIds list passes both checks and returns every district.
 */
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using AutoMapper;
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Districts.Queries;

public static class SearchDistricts
{
    public record Query : IRequest<List<DistrictViewModel>>
    {
        public List<int> ZoneIds { get; set; } = [];
    }

    public class Handler : IRequestHandler<Query, List<DistrictViewModel>>
    {
        private readonly IMapper _mapper;
        private readonly IRepository<District> _districtsRepository;

        public Handler(IMapper mapper, IRepository<District> districtsRepository)
        {
            _mapper = mapper;
            _districtsRepository = districtsRepository;
        }

        public async Task<List<DistrictViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            // Include loads each district's Zone so the mapper can read zone data without extra
            // queries.
            var query = _districtsRepository.Items.Include(x => x.Zone).AsQueryable();

            // An empty list means no filter; for example, ZoneIds [] returns every district, while
            // [2, 5] keeps districts in zones 2 or 5.
            if (request.ZoneIds.Any())
            {
                query = query.Where(d => request.ZoneIds.Contains(d.ZoneId));
            }

            var districts = await query.ToListAsync(cancellationToken);
            return _mapper.Map<List<DistrictViewModel>>(districts);
        }
    }

    public class Validator : AbstractValidator<Query>
    {
        private readonly IRepository<Zone> _zonesRepository;

        public Validator(IRepository<Zone> zonesRepository)
        {
            _zonesRepository = zonesRepository;

            RuleFor(q => q.ZoneIds)
                .Must(AllBePositive)
                .MustAsync(AllZonesExistAsync).WithMessage("Zone not found");
        }

        /// <summary>
        /// The existence check compares counts, so duplicate ids fail it. For example, [3, 3] with
        /// zone 3 present finds 1 row against a list of 2, which yields "Zone not found".
        /// </summary>
        private async Task<bool> AllZonesExistAsync(List<int> zoneIds, CancellationToken cancellationToken)
        {
            var zones = await _zonesRepository.Where(z => zoneIds.Contains(z.ZoneId)).ToListAsync(cancellationToken);
            return zones.Count == zoneIds.Count;
        }

        /// <summary>
        /// All returns true for an empty list. This rule has no custom message, so FluentValidation
        /// uses its default one.
        /// </summary>
        private bool AllBePositive(List<int> list) => list.All(x => x > 0);
    }
}
