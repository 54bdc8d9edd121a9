/*
 * Searches evaluations through their most-recent-status records. The handler applies the
 * view-model includes to the repository query, then the request's filters, and then sorts, pages
 * and maps the rows to EvaluationViewModel using the request's sort and page data.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class SearchEvaluations
{
    public record Query : SortAndPageData, IRequest<PagedResult<EvaluationViewModel>>
    {
        public Query()
        {
            // Starts every query with an empty filter object, so a caller that leaves Filters
            // unset still passes an object to FilterQuery.
            Filters = new EvaluationsSearchFilters();
        }

        public EvaluationsSearchFilters Filters { get; set; }
    }

    public class Handler : IRequestHandler<Query, PagedResult<EvaluationViewModel>>
    {
        private readonly IMapper _mapper;
        private readonly IRepository<MostRecentStatusEvaluation> _evaluationsRepository;

        public Handler(IRepository<MostRecentStatusEvaluation> evaluationsRepository,
            IMapper mapper)
        {
            _mapper = mapper;
            _evaluationsRepository = evaluationsRepository;
        }

        public Task<PagedResult<EvaluationViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            // The steps run in this order: includes, filters, then sorting and paging. The query
            // executes only inside ToSortedAndPagedResultAsync.
            return _evaluationsRepository.Items
                .ApplyEvaluationViewModelIncludes()
                .FilterQuery(request.Filters)
                .ToSortedAndPagedResultAsync<MostRecentStatusEvaluation, EvaluationViewModel>(request, _mapper, cancellationToken);
        }
    }
}
