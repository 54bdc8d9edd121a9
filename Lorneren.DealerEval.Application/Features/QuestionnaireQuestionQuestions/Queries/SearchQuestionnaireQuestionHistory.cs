/*
 * Answers a MediatR query for the change history of one questionnaire question, filtered by
 * questionnaire, question and a calendar-day window on the update time, then optionally by an
 * updater-name substring. The Query record carries these filters plus the sort and page values it
 * inherits from SortAndPageData. The Handler builds one IQueryable from the repository, adds the
 * optional filter and the ordering, and hands it to ToPagedResultAsync.
 */
using System;
using MediatR;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using static Lorneren.DealerEval.Domain.Data.Server.Entities.QuestionnaireQuestionHistoryList;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Application.Data.Repositories;
using System.Linq.Expressions;
using Lorneren.DealerEval.Application.Common.Models;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestionQuestions.Queries;
/// <summary>
/// Query for a paginated search of a questionnaire question's change history.
/// </summary>
public class SearchQuestionnaireQuestionHistory
{
	public record Query(Guid QuestionnaireId, Guid QuestionnaireQuestionId) : SortAndPageData, IRequest<PagedResult<QuestionnaireQuestionHistoryList>>
	{
		public string? SearchCriteria { get; set; }
		public DateTime StartDate { get; init; }
		public DateTime EndDate { get; init; }
	}
	internal class Handler : IRequestHandler<Query, PagedResult<QuestionnaireQuestionHistoryList>>
	{
		private readonly IRepository<QuestionnaireQuestionHistoryList> _repo;
		public Handler(IRepository<QuestionnaireQuestionHistoryList> repo) => _repo = repo;

		public async Task<PagedResult<QuestionnaireQuestionHistoryList>> Handle(Query request, CancellationToken cancellationToken)
		{
			// Only the day is compared, so both ends are inclusive: an EndDate of 5 March 00:00
			// still keeps rows updated at 5 March 23:59.
			var query = _repo.Items.Where(x => x.QuestionnaireId == request.QuestionnaireId && x.QuestionnaireQuestionId == request.QuestionnaireQuestionId &&
					DateOnly.FromDateTime(x.UpdatedDateUtc!.Value) >= DateOnly.FromDateTime(request.StartDate) && DateOnly.FromDateTime(x.UpdatedDateUtc!.Value) <= DateOnly.FromDateTime(request.EndDate));

			var searchCriteria = request.SearchCriteria?.Trim();
			// OrderBy is read as "column direction", for example "UpdatedByName descending". A
			// single word serves as both column and direction, so "descending" alone sorts by
			// UpdatedDateUtc in descending order.
			var orderByGroup = request.OrderBy?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
			var orderByColumn = orderByGroup.FirstOrDefault();
			var orderByDirection = orderByGroup.LastOrDefault();

			// Any column other than updatedbyname, in any case, and a missing column both fall
			// back to UpdatedDateUtc.
			Expression<Func<QuestionnaireQuestionHistoryList, object>> orderByProperty = orderByColumn?.ToLower() switch
			{
				"updatedbyname" => item => item.UpdatedByName,
				_ => item => item.UpdatedDateUtc,
			};

			// The search text is trimmed first, so whitespace-only text applies no name filter.
			if (!string.IsNullOrWhiteSpace(searchCriteria))
			{
				query = query.Where(x => x.UpdatedByName.Contains(searchCriteria));
			}

			// Only "descending", in any case, reverses the order; anything else, or no direction,
			// sorts ascending.
			query = orderByDirection?.ToLower() == "descending" ?
			query.OrderByDescending(orderByProperty) :
			query.OrderBy(orderByProperty);

			return await query.ToPagedResultAsync(request.PageStart, request.PageSize, cancellationToken);
		}
	}
}
