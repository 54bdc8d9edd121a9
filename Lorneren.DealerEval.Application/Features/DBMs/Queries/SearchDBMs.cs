/*
 * MediatR query that returns a sorted, paged list of DBM view models. Handle chooses between two
 * source views: with no BusinessUnitId it searches DBMList, otherwise DBMListByBusinessUnit
 * narrowed to that unit. Both paths share AddBaseFilters, which works on any IDBMList. Both then
 * finish through ToSortedAndPagedResultAsync, which receives the mapper and the SortAndPageData
 * fields that Query inherits.
 */
using Ardalis.SmartEnum;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using AutoMapper;
using MediatR;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Lorneren.DealerEval.Application.Features.DBMs.Queries;

public static class SearchDBMs
{
    public record Query : SortAndPageData, IRequest<PagedResult<DBMViewModel>>
    {
        /// <summary>
        /// Matched against the rows' UserAccountId, so a DBM is picked by its user account id.
        /// </summary>
        public int? DbmId { get; set; }
        public int? BusinessUnitId { get; set; }
        public int? DealerId { get; set; }
        public IEnumerable<int> ZoneIds { get; set; }

        public Query() : base()
        {
            // An empty ZoneIds means no zone filter in AddBaseFilters.
            ZoneIds = Array.Empty<int>();
        }
    }

    /// <summary>
    /// Gets repositories for both DBM views plus DealerList; DealerList is read only inside the
    /// DealerId subquery.
    /// </summary>
    internal class Handler : IRequestHandler<Query, PagedResult<DBMViewModel>>
    {
        private readonly IRepository<DBMList> _dbmRepo;
        private readonly IRepository<DBMListByBusinessUnit> _dbmByBusinessUnitRepo;
        private readonly IRepository<DealerList> _dealerRepo;
        private readonly IMapper _mapper;

        public Handler(
            IRepository<DBMList> dbmRepo,
            IRepository<DBMListByBusinessUnit> dbmByBusinessUnitRepo,
            IRepository<DealerList> dealerRepo,
            IMapper mapper) =>
            (_dbmRepo, _dbmByBusinessUnitRepo, _dealerRepo, _mapper) =
            (dbmRepo, dbmByBusinessUnitRepo, dealerRepo, mapper);

        public Task<PagedResult<DBMViewModel>> Handle(
            Query request,
            CancellationToken cancellationToken)
        {
            // A null BusinessUnitId searches across all units; any value routes to the per-unit
            // view.
            if (!request.BusinessUnitId.HasValue)
            {
                return Search(request, cancellationToken);
            }

            return SearchByBusinessUnit(request, cancellationToken);
        }

        /// <summary>
        /// Composes Where clauses onto the IQueryable, so the filtering becomes part of the query
        /// that the sorted and paged helper runs.
        /// </summary>
        private IQueryable<T> AddBaseFilters<T>(
            IQueryable<T> query,
            Query request,
            CancellationToken cancellationToken) where T : IDBMList
        {
            // Keeps only rows that are both active and verified. Each optional filter reads as
            // "unset or matches", so a null DbmId or DealerId, or an empty ZoneIds, drops that
            // filter. For example, DealerId 42 keeps a DBM only when some DealerList row has
            // DealerId 42 and a DbmZoneId equal to the DBM's ZoneId. ZoneIds 3 and 5 keep DBMs in
            // zone 3 or zone 5.
            return query
                .Where(x => x.IsActive && x.IsVerified)
                .Where(x =>
                    request.DbmId == default(int?) || x.UserAccountId == request.DbmId.Value)
                .Where(x =>
                    (request.DealerId == default(int?)
                    || _dealerRepo.Items.Any(y => y.DbmZoneId == x.ZoneId && y.DealerId == request.DealerId.Value)))
                .Where(x =>
                    (!request.ZoneIds.Any())
                    || (request.ZoneIds.Contains(x.ZoneId)));
        }

        /// <summary>
        /// Unscoped path that applies the base filters over DBMList and hands the result to the
        /// sort, page and map helper.
        /// </summary>
        private Task<PagedResult<DBMViewModel>> Search(
            Query request,
            CancellationToken cancellationToken)
        {
            var query = AddBaseFilters(_dbmRepo.Items, request, cancellationToken);

            return query.ToSortedAndPagedResultAsync<DBMList, DBMViewModel>(request, _mapper, cancellationToken);
        }

        /// <summary>
        /// Same as Search but over DBMListByBusinessUnit, with an added BusinessUnitId match.
        /// Reading .Value does not throw here, because Handle only comes here when BusinessUnitId
        /// has a value.
        /// </summary>
        private Task<PagedResult<DBMViewModel>> SearchByBusinessUnit(
            Query request,
            CancellationToken cancellationToken)
        {
            var query = AddBaseFilters(_dbmByBusinessUnitRepo.Items, request, cancellationToken);

            return query
                .Where(x => x.BusinessUnitId == request.BusinessUnitId.Value)
                .ToSortedAndPagedResultAsync<DBMListByBusinessUnit, DBMViewModel>(request, _mapper, cancellationToken);
        }
    }
}
