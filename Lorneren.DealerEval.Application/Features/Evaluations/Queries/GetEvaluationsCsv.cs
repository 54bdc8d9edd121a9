/*
 * Exports evaluation search results as CSV. The query carries a sort order and search filters. The
 * handler reruns SearchEvaluations with paging turned off and writes the matched rows through
 * EvaluationViewModelCsvMap.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using MediatR;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetEvaluationsCsv
{
    public record Query : SortData, IRequest<byte[]>
    {
        /// <summary>
        /// By default rows are sorted newest evaluation date first, because the string is the sort
        /// label followed by " descending". A caller may set any other OrderBy string, and it is
        /// forwarded unchanged.
        /// </summary>
        public override string OrderBy { get; set; } = $"{EvaluationViewModel.EvalDateSort.Label} descending";

        /// <summary>
        /// A new filter object is created so Filters is never null when it is passed to the search.
        /// </summary>
        public EvaluationsSearchFilters Filters { get; set; } = new();
    }

    public class Handler(
        IMediator mediator,
        ICsvProcessor csvProcessor) : IRequestHandler<Query, byte[]>
    {
        private readonly IMediator _mediator = mediator;
        private readonly ICsvProcessor _csvProcessor = csvProcessor;

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            // Only the sort order and filters come from the request. PageSize and PageStart are
            // explicitly null here.
            var result = await _mediator.Send(new SearchEvaluations.Query
            {
                OrderBy = request.OrderBy,
                PageSize = null,
                PageStart = null,
                Filters = request.Filters
            }, cancellationToken);

            // Only the Items of the search result are written, so any other data on the result
            // does not appear in the file.
            return await _csvProcessor.WriteFileAsync<EvaluationViewModel, EvaluationViewModelCsvMap>(result.Items, cancellationToken);
        }
    }
}
