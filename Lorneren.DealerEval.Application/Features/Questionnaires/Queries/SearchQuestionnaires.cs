/*
 * Returns one page of questionnaires from a single business unit. The results can be narrowed to
 * lists of levels, roles and statuses, and are then sorted by name. Each filter is added to the
 * repository's queryable in turn. Separate filters combine with AND, while a match on any value in
 * one list is enough. A null or empty list adds no filter, so it means no restriction rather than
 * no matches.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using System.Linq.Expressions;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Queries;

public class SearchQuestionnaires
{
    public record Query : SortAndPageData, IRequest<PagedResult<QuestionnaireList>>
    {
        /// <summary>
        /// This filter is always applied as an equality test, so an unset value of 0 keeps only
        /// rows whose BusinessUnitId is 0.
        /// </summary>
        public int BusinessUnit { get; set; }
        public IList<int> Levels { get; set; }
        public IList<int> Roles { get; set; }
        public IList<int> Statuses { get; set; }
    }

    internal class Handler : IRequestHandler<Query, PagedResult<QuestionnaireList>>
    {
        private readonly IRepository<QuestionnaireList> _repo;

        public Handler(IRepository<QuestionnaireList> repo)
        {
            _repo = repo;
        }

        public async Task<PagedResult<QuestionnaireList>> Handle(Query request, CancellationToken cancellationToken)
        {
            var result = _repo.Items.Where(x => x.BusinessUnitId == request.BusinessUnit).AsQueryable();

            var sortArgs = request.OrderBy?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
            var sortColumn = sortArgs.FirstOrDefault();
            var sortDirection = sortArgs.LastOrDefault();

            // The switch has only a default arm, so every column value sorts by QuestionnaireName.
            // The split still matters because it supplies the direction.
            Expression<Func<QuestionnaireList, object>> orderBy = sortColumn?.ToLower() switch
            {
                _ => item => item.QuestionnaireName as object,
            };

            // For example, Levels [1, 3] keeps rows whose Level is 1 or 3.
            if (request.Levels?.Any() == true)
            {
                result = result.Where(x => request.Levels.Contains(x.Level));
            }

            if (request.Roles?.Any() == true)
            {
                result = result.Where(x => request.Roles.Contains(x.RoleId));
            }

            if (request.Statuses?.Any() == true)
            {
                result = result.Where(x => request.Statuses.Contains(x.QuestionnaireStatusId));
            }

            // Only "descending" (any case) reverses the order; any other value, or none, sorts
            // ascending.
            result = sortDirection?.ToLower() switch
            {
                "descending" => result.OrderByDescending(orderBy),
                _ => result.OrderBy(orderBy),
            };

            return await result.ToPagedResultAsync(request.PageStart, request.PageSize, cancellationToken);
        }
    }
}
