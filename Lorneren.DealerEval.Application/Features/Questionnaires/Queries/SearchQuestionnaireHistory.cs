/*
 * Returns one page of a single questionnaire's history rows. The handler filters the repository's
 * Items queryable by questionnaire id and an inclusive day range. It can then narrow the rows to
 * an updater-name substring, and it sorts by one of two columns. Every step adds to the same
 * query, which runs only when ToPagedResultAsync fetches the page.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using System.Linq.Expressions;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;

public class SearchQuestionnaireHistory
{
    public record Query(Guid QuestionnaireId) : SortAndPageData, IRequest<PagedResult<QuestionnaireHistoryList>>
    {
        public string SearchCriteria { get; set; }
        public DateTime StartDate { get; init; }
        public DateTime EndDate { get; init; }
    }

    internal class Handler : IRequestHandler<Query, PagedResult<QuestionnaireHistoryList>>
    {
        private readonly IRepository<QuestionnaireHistoryList> _repo;

        public Handler(IRepository<QuestionnaireHistoryList> repo)
        {
            _repo = repo;
        }

        public async Task<PagedResult<QuestionnaireHistoryList>> Handle(Query request, CancellationToken cancellationToken)
        {
            // Only calendar days are compared, so the time of day in StartDate and EndDate is
            // dropped; for example, a start at 14:00 on day 5 and an end at 00:00 on day 7 keep
            // rows from days 5, 6 and 7.
            var result = _repo.Items
                .Where(x => x.QuestionnaireId == request.QuestionnaireId &&
                    DateOnly.FromDateTime(x.UpdatedDateUtc.Value) >= DateOnly.FromDateTime(request.StartDate)
                        && DateOnly.FromDateTime(x.UpdatedDateUtc.Value) <= DateOnly.FromDateTime(request.EndDate)
                    );

            var criteria = request.SearchCriteria?.Trim();

            // OrderBy is read as "column direction" split on spaces. With a single word, that word
            // is both the column and the direction, so "descending" alone sorts the default column
            // in descending order.
            var sortArgs = request.OrderBy?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var sortColumn = sortArgs.FirstOrDefault();
            var sortDirection = sortArgs.LastOrDefault();

            // Any column other than updatedbyname (any case), or no column at all, falls back to
            // UpdatedDateUtc. Boxing to object lets both keys share one expression type.
            Expression<Func<QuestionnaireHistoryList, object>> orderBy = sortColumn?.ToLower() switch
            {
                "updatedbyname" => item => item.UpdatedByName as object,
                _ => item => item.UpdatedDateUtc as object,
            };

            // The trimmed criteria is used, so outer spaces don't change the match; null or blank
            // criteria skips this filter.
            if (!string.IsNullOrWhiteSpace(criteria))
            {
                result = result.Where(x => x.UpdatedByName.Contains(criteria));
            }

            // Only the word "descending" (any case) reverses the order; anything else, or no
            // direction, sorts ascending.
            result = sortDirection?.ToLower() switch
            {
                "descending" => result.OrderByDescending(orderBy),
                _ => result.OrderBy(orderBy),
            };

            return await result.ToPagedResultAsync(request.PageStart, request.PageSize, cancellationToken);
        }
    }
}
