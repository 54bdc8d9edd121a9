/*
 * Computes headline counts for the evaluations that match the search filters: the includes and
 * filters are applied to the most-recent-status evaluation set, and every aggregate is then taken
 * over the filtered rows in one query.
 */
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Features.Report.Queries
{
    public class GetCustomReportMetrics
    {
        public record Query : IRequest<CustomReportMetricsViewModel>
        {
            public EvaluationsSearchFilters Filters { get; set; }
        };

        internal class Handler : IRequestHandler<Query, CustomReportMetricsViewModel>
        {
            private IRepository<MostRecentStatusEvaluation> _repo;

            public Handler(IRepository<MostRecentStatusEvaluation> repo)
            {
                _repo = repo;
            }

            public async Task<CustomReportMetricsViewModel> Handle(Query request, CancellationToken cancellationToken)
            {
                return await _repo.Items
                   .ApplyEvaluationViewModelIncludes()
                   .FilterQuery(request.Filters)
                   .GroupBy(x => 1)
                   .Select(grp => new CustomReportMetricsViewModel()
                   {
                       UniqueDealers = grp.Select(x => x.DealerId).Distinct().Count(),
                       Compliant = grp.Select(x => x.EvaluationStatusId).Count(x => x == EvaluationStatuses.Compliant.Value),
                       NotCompliant = grp.Select(x => x.EvaluationStatusId).Count(x => x == EvaluationStatuses.NotCompliant.Value),
                       Override = grp.Select(x => x.EvaluationStatusId).Count(x => x == EvaluationStatuses.Override.Value),
                       InProcess = grp.Select(x => x.EvaluationStatusId).Count(x => x == EvaluationStatuses.InProcess.Value),
                   })
                   .SingleOrDefaultAsync();
            }
        }
    }
}
