/*
 * Produces a PDF of one evaluation by chaining two MediatR queries. The overview loaded by
 * GetEvaluationOverview is passed as is to GetPdfFromEvaluationOverview, and that handler's bytes
 * are returned.
 */
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetEvaluationOverviewPdf
{
    public record Query(Guid EvaluationId) : IRequest<byte[]>;

    public class Handler(
        IMediator mediator) : IRequestHandler<Query, byte[]>
    {
        private readonly IMediator _mediator = mediator;

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            var evaluation = await _mediator.Send(new GetEvaluationOverview.Query(request.EvaluationId), cancellationToken);

            // All rendering is left to the other handler, so this class only sequences the two
            // calls.
            return await _mediator.Send(new GetPdfFromEvaluationOverview.Query(evaluation), cancellationToken);

        }
    }


}
