/*
 * Deletes one evaluation and then refreshes the dealer detail data for that evaluation's dealer.
 * The handler first loads the tracked entity by ID and stops with a not-found error if there is
 * none. It then deletes the entity on behalf of the given user account and sends a
 * MergeDealerDetail command for the evaluation's DealerId.
 */
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Commands;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Commands;

public static class DeleteEvaluation
{
    public record Command : IRequest<Unit>
    {
        public Guid EvaluationId { get; set; }

        /// <summary>
        /// Passed to DeleteAsync as the account that performs the delete.
        /// </summary>
        public int CurrentUserAccountId { get; set; }
    }

    public class Handler : IRequestHandler<Command, Unit>
    {
        private readonly IRepository<Evaluation> _evaluationRepository;
        private readonly IMediator _mediator;

        public Handler(IRepository<Evaluation> evaluationRepository, IMediator mediator)
        {
            _evaluationRepository = evaluationRepository;
            _mediator = mediator;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            var evaluation = await _evaluationRepository.FirstOrDefaultTrackedAsync(e => e.EvaluationId == request.EvaluationId, cancellationToken);
            // Stops before any delete or merge runs, so a missing ID changes nothing.
            NotFoundException.ThrowIfNull(evaluation, "An evaluation with the specified ID was not found");

            await _evaluationRepository.DeleteAsync(evaluation, request.CurrentUserAccountId, cancellationToken);
            // Sent only after DeleteAsync has finished. The dealer ID is read from the entity
            // loaded before the delete, so the lookup must come first.
            await _mediator.Send(new MergeDealerDetail.Command(new[] { evaluation.DealerId }), cancellationToken);

            return Unit.Value;
        }
    }
}
