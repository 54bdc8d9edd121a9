/*
 * Returns a sorted, paged list of DSM rows mapped to DSMViewModel. It keeps only active, verified
 * rows and narrows them by whichever optional criteria the query carries. Handle picks the source:
 * the general DSM list, or the per-business-unit list limited to the requested unit. Both sources
 * implement IDSMList, so AddBaseFilters applies the same filters to either one.
 * ToSortedAndPagedResultAsync then sorts, pages and maps the rows with AutoMapper.
 */
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using AutoMapper;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.DSMs.Queries;

public static class SearchDSMs
{
    public record Query : SortAndPageData, IRequest<PagedResult<DSMViewModel>>
    {
        public int? DsmId { get; set; }
        public int? BusinessUnitId { get; set; }
        public int? DealerId { get; set; }
        public IEnumerable<int> ZoneIds { get; set; }
        public IEnumerable<int> DistrictIds { get; set; }

        /// <summary>
        /// Empty arrays instead of null let AddBaseFilters treat an unset zone or district list as
        /// no filter.
        /// </summary>
        public Query() : base()
        {
            ZoneIds = Array.Empty<int>();
            DistrictIds = Array.Empty<int>();
        }
    }

    internal class Handler : IRequestHandler<Query, PagedResult<DSMViewModel>>
    {
        private readonly IRepository<DSMList> _dsmRepo;
        private readonly IRepository<DSMListByBusinessUnit> _dsmByBusinessUnitRepo;
        private readonly IRepository<DealerList> _dealerRepo;
        private readonly IMapper _mapper;

        public Handler(
            IRepository<DSMList> dsmRepo,
            IRepository<DSMListByBusinessUnit> dsmByBusinessUnitRepo,
            IRepository<DealerList> dealerRepo,
            IMapper mapper) =>
            (_dsmRepo, _dsmByBusinessUnitRepo, _dealerRepo, _mapper) =
            (dsmRepo, dsmByBusinessUnitRepo, dealerRepo, mapper);

        public Task<PagedResult<DSMViewModel>> Handle(
            Query request,
            CancellationToken cancellationToken)
        {
            if (!request.BusinessUnitId.HasValue)
            {
                return AddBaseFilters(_dsmRepo.Items, request)
                    .ToSortedAndPagedResultAsync<DSMList, DSMViewModel>(request, _mapper, cancellationToken);
            }

            // Only the per-business-unit rows carry BusinessUnitId, so the unit filter is added
            // here, after the shared filters.
            return AddBaseFilters(_dsmByBusinessUnitRepo.Items, request)
                .Where(x => x.BusinessUnitId == request.BusinessUnitId.Value)
                .ToSortedAndPagedResultAsync<DSMListByBusinessUnit, DSMViewModel>(request, _mapper, cancellationToken);
        }

        /// <summary>
        /// A null DsmId or DealerId, or an empty id list, switches its own filter off; the filters
        /// that are set combine with AND.
        /// </summary>
        private IQueryable<T> AddBaseFilters<T>(IQueryable<T> query, Query request) where T : IDSMList
        {
            // A row passes the dealer filter when that dealer exists and one of three things
            // holds. The row has no zone; or it has no district and the dealer's sales zone equals
            // the row's zone; or the dealer's sales district equals the row's district. Example:
            // dealer 7, in sales zone 2 and district 15, matches the rows (zone null), (zone 2,
            // district null) and (zone 2, district 15), but not (zone 2, district 14).
            return query
                .Where(x => x.IsActive && x.IsVerified)
                .Where(x => request.DsmId == default(int?) || x.UserAccountId == request.DsmId.Value)
                .Where(x => request.DealerId == default(int?)
                    || _dealerRepo.Items.Any(y => y.DealerId == request.DealerId.Value
                        && (x.ZoneId == null || (x.DistrictId == null ? y.SalesZoneId == x.ZoneId : y.SalesDistrictId == x.DistrictId))))
                .Where(x => !request.ZoneIds.Any() || request.ZoneIds.Contains(x.ZoneId!.Value))
                .Where(x => !request.DistrictIds.Any() || request.DistrictIds.Contains(x.DistrictId!.Value));
        }
    }
}
