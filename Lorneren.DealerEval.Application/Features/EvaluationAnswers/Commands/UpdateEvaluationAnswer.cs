/*
 * Changes the status and reason of one evaluation answer and records which user made the change.
 * The handler loads the answer as a tracked entity by its id and throws NotFoundException if no
 * answer has that id. It then copies over the status, the reason and the acting user's id and
 * saves, passing the user id to SaveChangesAsync as well. The validator runs a nested rule set on
 * the answer that requires a reason.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;

namespace Lorneren.DealerEval.Application.Features.EvaluationAnswers.Commands;

public static class UpdateEvaluationAnswer
{
    public record Command(EvaluationAnswerViewModel Answer, int UpdatedByUserAccountId)
        : IRequest<EvaluationAnswerViewModel>;

    public class Handler(IRepository<EvaluationAnswer> evaluationAnswersRepository) : IRequestHandler<Command, EvaluationAnswerViewModel>
    {
        private readonly IRepository<EvaluationAnswer> _evaluationAnswersRepository = evaluationAnswersRepository;

        public async Task<EvaluationAnswerViewModel> Handle(Command request, CancellationToken cancellationToken)
        {
            // The tracked load is needed because the entity is changed in place and only
            // SaveChangesAsync persists it. No Update call is made.
            var answer = await _evaluationAnswersRepository.FirstOrDefaultTrackedAsync(a => 
                a.EvaluationAnswerId == request.Answer.EvaluationAnswerId, cancellationToken);
            
            NotFoundException.ThrowIfNull(answer, $"Evaluation Answer with Id {request.Answer.EvaluationAnswerId} not found");
            answer.EvaluationStatusId = request.Answer.StatusId;
            answer.UpdatedReason = request.Answer.UpdatedReason;
            answer.UpdatedByUserAccountId = request.UpdatedByUserAccountId;
            await _evaluationAnswersRepository.SaveChangesAsync(request.UpdatedByUserAccountId, cancellationToken);
            // The caller's model is sent back unchanged rather than read again from the stored
            // entity. Values that were not copied onto the entity come back exactly as they were
            // sent.
            return request.Answer;
        }
    }
    
    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            RuleFor(x => x.Answer)
                .SetValidator(new AnswerUpdateValidator());
        }
    }

    public class AnswerUpdateValidator : AbstractValidator<EvaluationAnswerViewModel>
    {
        public AnswerUpdateValidator()
        {
            // FluentValidation's NotEmpty rejects null, empty and whitespace-only strings.
            RuleFor(x => x.UpdatedReason)
                .NotEmpty()
                .WithMessage("A reason for change is required");
        }
    }
}
