/*
 * Adds or removes an override on an evaluation by appending a new status history row and never
 * editing existing rows. An Add request records the Override status. Any other request type
 * restores the status that came before the latest override, read from the history ordered by
 * creation time. After the row is saved, the handler sends MergeDealerDetail for the evaluation's
 * dealer. The validator checks that the evaluation id is present and exists and that a reason is
 * given.
 */
using System.Net;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Dealers.Commands;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Evaluations.Commands;

public static class OverrideEvaluation
{
    public record Command(Guid EvaluationId, OverrideRequestModel OverrideRequest, int CurrentUserAccountId)
        : IRequest<Unit>;

    public class Handler(
        IRepository<EvaluationStatusHistory> repo,
        IMediator mediator, IRepository<Evaluation> evaluationRepo) : IRequestHandler<Command, Unit>
    {
        private readonly IRepository<EvaluationStatusHistory> _repo = repo;
        private readonly IRepository<Evaluation> _evaluationRepo = evaluationRepo;
        private readonly IMediator _mediator = mediator;

        public async Task<Unit> Handle(Command command, CancellationToken cancellationToken)
        {
            // FirstAsync throws if there is no match. The evaluation is loaded only to get its
            // DealerId for the merge.
            var evaluation = await _evaluationRepo.Items.Where(x => x.EvaluationId == command.EvaluationId)
                .FirstAsync(cancellationToken);
            var status = new EvaluationStatusHistory
            {
                EvaluationId = command.EvaluationId,
                EvaluationStatusId = command.OverrideRequest.RequestType == OverrideRequestType.Add
                    ? EvaluationStatuses.Override.Value
                    : await GetPreviousStatusIdAsync(command.EvaluationId, cancellationToken),
                ChangeReason = command.OverrideRequest.Reason
            };

            // GetPreviousStatusIdAsync has already run inside the initializer, so the row being
            // added here never appears in the history it reads.
            _repo.Add(status);

            await _repo.SaveChangesAsync(command.CurrentUserAccountId, cancellationToken);
            // The merge is sent only after the history row has been saved.
            await _mediator.Send(new MergeDealerDetail.Command([evaluation.DealerId]), cancellationToken);
            return Unit.Value;
        }

        /// <summary>
        /// The rows are ordered ascending by CreatedDateUtc, so "last" means the most recent row.
        /// Removal is refused unless there are at least two rows and the newest one is Override.
        /// </summary>
        private async Task<int> GetPreviousStatusIdAsync(Guid evaluationId, CancellationToken cancellationToken)
        {
            var entities = await _repo.Items.Where(history => history.EvaluationId == evaluationId)
                .OrderBy(history => history.CreatedDateUtc)
                .ToListAsync(cancellationToken);

            if (entities.Count < 2 ||
                entities.Last().EvaluationStatusId != EvaluationStatuses.Override.Value)
            {
                throw new DealerEvalException(HttpStatusCode.BadRequest,
                    "Evaluation must already be overridden in order to remove override");
            }


            // Returns the second-to-last status. For example, with the history Open then Override,
            // it returns Open's id. If the history ends in two Override rows, it returns Override
            // again.
            return entities[^2].EvaluationStatusId;
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        private readonly IRepository<Evaluation> _evaluationsRepository;

        public Validator(IRepository<Evaluation> evaluationsRepository)
        {
            _evaluationsRepository = evaluationsRepository;
            RuleFor(x => x.EvaluationId)
                .NotEmpty()
                .WithMessage("A valid Evaluation Id is required");
            // The When guard skips the database check for an empty id, so an empty id produces
            // only the "valid Evaluation Id" message.
            When(x => x.EvaluationId != Guid.Empty, () =>
            {
                RuleFor(x => x.EvaluationId)
                    .MustAsync(ExistAsync!)
                    .WithMessage("Evaluation not found");
            });
            RuleFor(x => x.OverrideRequest)
                .SetValidator(new OverrideRequestValidator());
        }

        /// <summary>
        /// Existence is checked through the repository's ExistsAsync using the evaluation id.
        /// </summary>
        private Task<bool> ExistAsync(Guid evalId, CancellationToken cancellationToken)
        {
            return _evaluationsRepository.ExistsAsync(evalId, cancellationToken);
        }
    }

    public class OverrideRequestValidator : AbstractValidator<OverrideRequestModel>
    {
        public OverrideRequestValidator()
        {
            // The same NotEmpty rule as for answer updates applies, so a whitespace-only reason is
            // rejected.
            RuleFor(x => x.Reason)
                .NotEmpty()
                .WithMessage("A reason for change is required");
        }
    }
}
