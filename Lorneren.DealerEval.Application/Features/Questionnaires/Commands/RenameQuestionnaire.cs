/*
 * Renames a questionnaire through a MediatR command. The Validator requires a non-empty ID and a
 * name of 1 to 100 characters. The Handler loads the questionnaire as a tracked entity and rejects
 * inactive ones with a 400 error. It then sets the new name, update timestamp and user, and saves.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Commands;

using Common.Exceptions;
using Data.Repositories;
using Domain.Data.Server.Entities;
using Domain.Data.Server.Enums;
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Models;
using System.Net;

public static class RenameQuestionnaire
{
    public record Command(Guid QuestionnaireId, RenameQuestionnaireRequest Request, int UserAccountId) : IRequest<Unit>;

    internal class Handler(IRepository<Questionnaire> repo, TimeProvider timeProvider) : IRequestHandler<Command, Unit>
    {
        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            var questionnaire = await repo.Items.AsTracking()
                .FirstOrDefaultAsync(x => x.QuestionnaireId == request.QuestionnaireId, cancellationToken);

            NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

            // Checked before any field is assigned, so a rejected request throws with the tracked
            // entity still unchanged.
            if (questionnaire.QuestionnaireStatusId == QuestionnaireStatuses.Inactive)
            {
                throw new DealerEvalException(HttpStatusCode.BadRequest, "The questionnaire is inactive and cannot be renamed.");
            }

            questionnaire.QuestionnaireName = request.Request.Name;
            // Read from the injected TimeProvider, so tests can fix the clock; UtcDateTime yields
            // a UTC DateTime.
            questionnaire.UpdatedDateUtc = timeProvider.GetUtcNow().UtcDateTime;
            questionnaire.UpdatedByUserAccountId = request.UserAccountId;

            await repo.SaveChangesAsync(cancellationToken);

            return Unit.Value;
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            RuleFor(x => x.QuestionnaireId)
                .NotEmpty()
                .WithMessage("A valid questionnaire ID is required.");

            // A 101-character name fails MaximumLength(100), and so does an empty one.
            RuleFor(x => x.Request.Name)
                .NotEmpty()
                .WithMessage("A valid questionnaire name is required.")
                .MaximumLength(100);
        }
    }
}
