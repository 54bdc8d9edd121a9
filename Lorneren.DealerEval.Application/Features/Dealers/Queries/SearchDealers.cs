/*
 * Answers a sorted, paged dealer search through MediatR. The Query record carries filter lists and
 * free-text criteria along with the sort and page data it inherits. The Handler builds one
 * deferred query over DealerList rows and adds a Where clause only for each filter that has
 * values. Filters therefore combine with AND, while the values within one list match with OR. The
 * query, the request and the mapper then go to ToSortedAndPagedResultAsync, which yields
 * DealerViewModel results.
 */
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

namespace Lorneren.DealerEval.Application.Features.Dealers.Queries;

public class SearchDealers
{
    /// <summary>
    /// Every list starts empty, and an empty list means no filtering on that field, so the handler
    /// can test it without null checks.
    /// </summary>
    public record Query : SortAndPageData, IRequest<PagedResult<DealerViewModel>>
    {
        public List<int> BusinessUnitIds { get; set; } = new();
        public string? SearchCriteria { get; set; }
        
        public List<int> DsmEvaluationStatusIds { get; set; } = new();
        public List<int> DbmEvaluationStatusIds { get; set; } = new();
        
        public List<int> DsmComplianceStatusIds { get; set; } = new();
        public List<int> DbmComplianceStatusIds { get; set; } = new();
        
        public List<int> DealerLevels { get; set; } = new();
        
        public List<int> SalesZoneIds { get; set; } = new();
        public List<int> SalesDistrictIds { get; set; } = new();
        public List<int> DbmZoneIds { get; set; } = new();
        public List<int> DbmDistrictIds { get; set; } = new();

        public List<string> States { get; set; } = new();
    }

    internal class Handler : IRequestHandler<Query, PagedResult<DealerViewModel>>
    {
        private readonly IRepository<DealerList> _repo;
        private readonly IRepository<DealerBusinessUnit> _dealerBusinessUnitRepo;
        private readonly IMapper _mapper;

        public Handler(IRepository<DealerList> repo, IMapper mapper, IRepository<DealerBusinessUnit> dealerBusinessUnitRepo)
        {
            _repo = repo;
            _mapper = mapper;
            _dealerBusinessUnitRepo = dealerBusinessUnitRepo;
        }

        public async Task<PagedResult<DealerViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            // With business unit ids given, a dealer is kept only when some dealer-business-unit
            // link has its dealer id and one of the requested unit ids.
            var query = _repo.Items
                .Where(x => 
                    !request.BusinessUnitIds.Any() ||
                    _dealerBusinessUnitRepo.Items.Any(y => y.DealerId == x.DealerId && request.BusinessUnitIds.Contains(y.BusinessUnitId))
                );

            // Trimming first means criteria of only spaces adds no filter. For example, " AB1 "
            // becomes "AB1" and matches dealer numbers or names containing it.
            var criteria = request.SearchCriteria?.Trim();
            
            if (!string.IsNullOrWhiteSpace(criteria))
            {
                query = query.Where(x =>
                    x.DealerNumber.Contains(criteria) ||
                    x.DealerName.Contains(criteria)
                );
            }
            
            if (request.DealerLevels.Count > 0)
            {
                // A dealer with no level counts as level 0, so it matches only when 0 is among the
                // requested levels.
                query = query.Where(x => request.DealerLevels.Contains(x.Level ?? 0));
            }
            
            if (request.SalesDistrictIds.Count > 0)
            {
                query = query.Where(x => request.SalesDistrictIds.Contains(x.SalesDistrictId));
            }
            
            if (request.SalesZoneIds.Count > 0)
            {
                query = query.Where(x => request.SalesZoneIds.Contains(x.SalesZoneId));
            }

            if (request.DbmDistrictIds.Count > 0)
            {
                query = query.Where(x => request.DbmDistrictIds.Contains(x.DbmDistrictId));
            }
            
            if (request.DbmZoneIds.Count > 0)
            {
                query = query.Where(x => request.DbmZoneIds.Contains(x.DbmZoneId));
            }
            
            // A dealer with a latest DSM evaluation matches on that status, and a dealer without
            // one matches only when the no-records status is requested. For example, requesting
            // only no-records keeps just the dealers that have no latest evaluation.
            if (request.DsmEvaluationStatusIds.Count > 0)
            {
                query = query.Where(x => 
                    x.LatestDsmEvaluationStatusId != null && 
                    request.DsmEvaluationStatusIds.Contains(x.LatestDsmEvaluationStatusId!.Value) ||
                    x.LatestDsmEvaluationStatusId == null && 
                    request.DsmEvaluationStatusIds.Contains(EvaluationStatuses.NoRecords.Value)
                );
            }
            
            // Compliance has no no-records case, so a dealer with a null DSM compliance status
            // never passes this filter.
            if (request.DsmComplianceStatusIds.Count > 0)
            {
               query = query.Where(x =>
                   x.DsmComplianceStatusId != null &&
                    request.DsmComplianceStatusIds.Contains(x.DsmComplianceStatusId.Value)
               );
            }
            
            
            // Same rule as the DSM evaluation filter, applied to the DBM evaluation status.
            if (request.DbmEvaluationStatusIds.Count > 0)
            {
                query = query.Where(x => 
                    x.LatestDbmEvaluationStatusId != null && 
                    request.DbmEvaluationStatusIds.Contains(x.LatestDbmEvaluationStatusId!.Value) ||
                    x.LatestDbmEvaluationStatusId == null && 
                    request.DbmEvaluationStatusIds.Contains(EvaluationStatuses.NoRecords.Value)
                );
            }
            
            // As with DSM compliance, a null DBM compliance status is excluded whenever this
            // filter is used.
            if (request.DbmComplianceStatusIds.Count > 0)
            {
                query = query.Where(x =>
                    x.DbmComplianceStatusId != null &&
                    request.DbmComplianceStatusIds.Contains(x.DbmComplianceStatusId.Value)
                );
            }

            // State strings are compared as given, without the trimming applied to the search
            // text.
            if (request.States.Count > 0)
            {
                query = query.Where(x => request.States.Contains(x.State));
            }

            // The query is built lazily and runs only here, with sort and page settings taken from
            // the request and each DealerList row mapped to a DealerViewModel.
            return await query.ToSortedAndPagedResultAsync<DealerList, DealerViewModel>(request, _mapper, cancellationToken);
        }
    }
}
