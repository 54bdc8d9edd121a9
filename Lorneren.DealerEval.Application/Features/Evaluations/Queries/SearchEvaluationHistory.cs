/*
 * Returns one page of answer-change history rows for a single evaluation. The query always starts
 * filtered to the evaluation ID, and each optional filter in the request adds a Where clause only
 * when it is set. The composed IQueryable is sorted, paged and mapped to view models by
 * ToSortedAndPagedResultAsync, using the sort and page data the query record inherits.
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

public static class SearchEvaluationHistory
{
    /// <summary>
    /// Every parameter except EvaluationId is optional. A null or blank value leaves its filter
    /// out.
    /// </summary>
    public record Query(Guid EvaluationId,
        Guid? EvaluationAnswerId = null,
        string SearchText = null,
        DateTime? MinimumChangedDateUtc = null,
        DateTime? MaximumChangedDateUtc = null) : SortAndPageData, IRequest<PagedResult<EvaluationAnswerHistoryListViewModel>>;

    public class Handler : IRequestHandler<Query, PagedResult<EvaluationAnswerHistoryListViewModel>>
    {
        private readonly IMapper _mapper;
        private readonly IRepository<EvaluationAnswerHistoryList> _evaluationHistoryRepository;

        public Handler(IMapper mapper,
            IRepository<EvaluationAnswerHistoryList> evaluationHistoryRepository)
        {
            _mapper = mapper;
            _evaluationHistoryRepository = evaluationHistoryRepository;
        }

        public Task<PagedResult<EvaluationAnswerHistoryListViewModel>> Handle(Query request, CancellationToken cancellationToken)
        {
            var statusHistoryQuery = _evaluationHistoryRepository.Items
                .Where(statusHistory => statusHistory.EvaluationId == request.EvaluationId);

            if (request.EvaluationAnswerId.HasValue)
            {
                // Narrows the rows to the changes of a single answer within the evaluation.
                statusHistoryQuery = statusHistoryQuery.Where(history => history.EvaluationAnswerId == request.EvaluationAnswerId);
            }

            if (!string.IsNullOrWhiteSpace(request.SearchText))
            {
                // Matches case-insensitively by lowering both sides, and a row matches when any
                // one of the five text fields contains the text. For example, "paint" matches a
                // NewValue of "RePainted".
                statusHistoryQuery = statusHistoryQuery.Where(history => history.ChangedBy.ToLower().Contains(request.SearchText.ToLower()) ||
                                                                history.QuestionDescription.ToLower().Contains(request.SearchText.ToLower()) ||
                                                                history.ChangeReason.ToLower().Contains(request.SearchText.ToLower()) ||
                                                                history.OldValue.ToLower().Contains(request.SearchText.ToLower()) ||
                                                                history.NewValue.ToLower().Contains(request.SearchText.ToLower()));
            }

            if (request.MinimumChangedDateUtc.HasValue)
            {
                // Compares calendar dates only, so the minimum day is included in full. A bound at
                // 15:00 still keeps a change made at 08:00 that same day.
                statusHistoryQuery = statusHistoryQuery.Where(history => DateOnly.FromDateTime(history.ChangedDateUtc) >= DateOnly.FromDateTime(request.MinimumChangedDateUtc.Value));
            }

            if (request.MaximumChangedDateUtc.HasValue)
            {
                // Also compares dates only, so every change made on the maximum day is included,
                // whatever time the bound carries.
                statusHistoryQuery = statusHistoryQuery.Where(history => DateOnly.FromDateTime(history.ChangedDateUtc) <= DateOnly.FromDateTime(request.MaximumChangedDateUtc.Value));
            }

            // Sorting, paging and mapping are applied after all filters. The task is returned
            // without awaiting it here.
            return statusHistoryQuery.ToSortedAndPagedResultAsync<EvaluationAnswerHistoryList, EvaluationAnswerHistoryListViewModel>(request, _mapper, cancellationToken);
        }
    }
}
