/*
 * Builds a CSV file of every answer in one evaluation. The handler loads the evaluation overview
 * through a MediatR query and stops if nothing is returned. It then flattens the answers out of
 * the overview's categories and groups. The CSV processor writes them using the
 * EvaluationAnswerCsvMap column map.
 */
using CsvHelper.Configuration;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using MediatR;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetEvaluationOverviewCsv
{
    public record Query(
        Guid EvaluationId) : IRequest<byte[]>;

    public class Handler(
        IMediator mediator,
        ICsvProcessor csvProcessor) : IRequestHandler<Query, byte[]>
    {
        private readonly IMediator _mediator = mediator;
        private readonly ICsvProcessor _csvProcessor = csvProcessor;

        public async Task<byte[]> Handle(Query request, CancellationToken cancellationToken)
        {
            var evaluation = await _mediator.Send(new GetEvaluationOverview.Query(request.EvaluationId), cancellationToken);
            // This check must come before the flattening below, which reads QuestionCategories
            // from the result.
            NotFoundException.ThrowIfNull(evaluation, $"Evaluation with Id {request.EvaluationId} not found");

            // Answers keep category order, then group order within each category. An evaluation
            // with no categories or groups gives an empty sequence, which is still handed to the
            // writer.
            var answers = evaluation.QuestionCategories
                .SelectMany(category => category.QuestionGroups)
                .SelectMany(group => group.EvaluationAnswers);

            return await _csvProcessor.WriteFileAsync<EvaluationAnswerViewModel, EvaluationAnswerCsvMap>(answers, cancellationToken);
        }
    }
}
