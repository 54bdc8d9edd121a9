/*
 * Deletes one questionnaire by ID through a MediatR command: the Validator rejects an empty ID,
 * then the Handler loads the questionnaire as a tracked entity, sends a null result to
 * NotFoundException.ThrowIfNull, and passes the entity with the acting user's ID to the
 * repository's DeleteAsync.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Commands;

using Data.Repositories;
using Domain.Data.Server.Entities;
using Common.Exceptions;
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;

public static class DeleteQuestionnaire
{
    public record Command(Guid QuestionnaireId, int UserAccountId) : IRequest<Unit>;

    internal class Handler(IRepository<Questionnaire> repo) : IRequestHandler<Command, Unit>
    {
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            // Loaded with tracking so the entity instance can be handed to DeleteAsync.
            var questionnaire = await repo.Items.AsTracking()
                .FirstOrDefaultAsync(x => x.QuestionnaireId == request.QuestionnaireId, cancellationToken);

            NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

            await repo.DeleteAsync(questionnaire, request.UserAccountId, cancellationToken);

            return Unit.Value;
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            // For a Guid, NotEmpty fails only on Guid.Empty.
            RuleFor(x => x.QuestionnaireId)
                .NotEmpty()
                .WithMessage("A valid questionnaire ID is required.");
        }
    }
}
