/*
 * Builds a monthly summary of evaluations: rows are filtered by completion date range and business
 * unit, grouped by the year and month of CompletedDateUtc, counted by evaluation type and outcome,
 * and then sorted and paged from the sort and page settings the query inherits.
 */
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Report.Queries
{
    public class GenerateSummaryReport
    {
        public record Query : SortAndPageData, IRequest<PagedResult<EvaluationSummaryReportViewModel>>
        {
            /// <summary>
            /// A null FromDate or ToDate leaves that end of the range open.
            /// </summary>
            public DateTime? FromDate { get; set; }
            public DateTime? ToDate { get; set; }
            public int BusinessUnitId { get; set; }
        }

        internal class Handler : IRequestHandler<Query, PagedResult<EvaluationSummaryReportViewModel>>
        {
            private readonly IRepository<MostRecentStatusEvaluation> _repo;

            public Handler(IRepository<MostRecentStatusEvaluation> repo)
            {
                _repo = repo;
            }

            public Task<PagedResult<EvaluationSummaryReportViewModel>> Handle(Query request, CancellationToken cancellationToken)
            {
                return _repo.Items
                    .Where(x => request.FromDate == null || DateOnly.FromDateTime(x.CompletedDateUtc) >= DateOnly.FromDateTime(request.FromDate!.Value))
                    .Where(x => request.ToDate == null || DateOnly.FromDateTime(x.CompletedDateUtc) <= DateOnly.FromDateTime(request.ToDate!.Value))
                    .Where(x => x.QuestionnaireBusinessUnitId == request.BusinessUnitId)
                    .GroupBy(x => new
                    {
                        x.CompletedDateUtc.Year,
                        x.CompletedDateUtc.Month
                    })
                    .Select(x => new EvaluationSummaryReportViewModel()
                    {
                        Year = x.Key.Year,
                        Month = x.Key.Month,
                        DBMs = x.Count(x => x.EvaluationTypeId == EvaluationTypes.DBM.Value),
                        DSMs = x.Count(x => x.EvaluationTypeId == EvaluationTypes.DSM.Value),
                        Compliant = x.Count(y => y.EvaluationStatusId == EvaluationStatuses.Compliant.Value || y.EvaluationStatusId == EvaluationStatuses.Override.Value),
                        NotCompliant = x.Count(y => y.EvaluationStatusId == EvaluationStatuses.NotCompliant.Value)
                    })
                    .ToSortedAndPagedResultAsync<EvaluationSummaryReportViewModel, EvaluationSummaryReportViewModel>(request, null, cancellationToken);
            }
        }
    }
}
