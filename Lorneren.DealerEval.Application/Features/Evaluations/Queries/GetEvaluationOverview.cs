/*
 * Loads one evaluation by id, with its answers and their images, and turns it into an overview
 * view model for MediatR callers. The handler queries the MostRecentStatusEvaluation repository,
 * checks the result for null, and only then maps it.
 */
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Queries;

public static class GetEvaluationOverview
{
    public record Query : IRequest<EvaluationOverviewViewModel>
    {
        public Guid EvaluationId { get; set; }

        public Query(Guid evaluationId)
        {
            EvaluationId = evaluationId;
        }
    }

    public class Handler(
        AutoMapper.IMapper mapper,
        IRepository<MostRecentStatusEvaluation> evaluationsRepository)
        : IRequestHandler<Query, EvaluationOverviewViewModel>
    {
        public async Task<EvaluationOverviewViewModel> Handle(Query request, CancellationToken cancellationToken)
        {
            // ApplyEvaluationViewModelIncludes is chained first, and the answer and image includes
            // are added on top of it; the first row whose EvaluationId matches is taken, or null
            // if none does.
            var evaluation = await evaluationsRepository.Items
                .ApplyEvaluationViewModelIncludes()
                .Include(e => e.EvaluationAnswers)
                .ThenInclude(e => e.EvaluationAnswerImages)
                .FirstOrDefaultAsync(eval => eval.EvaluationId == request.EvaluationId, cancellationToken);

            Common.Exceptions.NotFoundException.ThrowIfNull(evaluation, $"Evaluation with Id {request.EvaluationId} not found");
            
            return mapper.Map<EvaluationOverviewViewModel>(evaluation);
        }
    }
}
