/*
 * Creates a questionnaire through a request handler and a validator that checks the request's
 * fields. The handler first looks for an existing Active questionnaire with the same type, level,
 * role and business unit. It may then return a conflict flag without saving anything. With Force
 * set, it deactivates that match instead, and saves the deactivation and the new row in one call.
 */
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.Questionnaires.Commands;

public static class AddQuestionnaire
{
    /// <summary>
    /// Carries the client's request plus the acting user account, which is stamped as both creator
    /// and last updater.
    /// </summary>
    public record Command(AddQuestionnaireRequest Request, int UserAccountId) : IRequest<AddQuestionnaireResponse>;

    internal class Handler(IQuestionnaireRepository repo, TimeProvider timeProvider) : IRequestHandler<Command, AddQuestionnaireResponse>
    {
        public async Task<AddQuestionnaireResponse> Handle(Command request, CancellationToken cancellationToken)
        {
            // Only an Active new questionnaire is checked for a clash. A clash is another Active
            // questionnaire with the same type, level, role and business unit. Without Force the
            // handler returns IsConflict and writes nothing; with Force it carries on.
            if (request.Request.QuestionnaireStatusId == QuestionnaireStatuses.Active)
            {
                var conflictExists = await repo.Items
                    .Where(x => x.QuestionnaireTypeId == request.Request.QuestionnaireTypeId && x.Level == request.Request.Level && x.RoleId == request.Request.RoleId && x.BusinessUnitId == request.Request.BusinessUnitId && x.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value)
                    .AnyAsync(cancellationToken);
                
                if (conflictExists is true && request.Request.Force is false) return new AddQuestionnaireResponse { IsConflict = true };
            }

            if (request.Request.Force)
            {
                // The match is loaded with tracking so that setting it Inactive is written by the
                // same SaveChangesAsync that inserts the new row. Only the first match is changed,
                // and when none exists nothing is deactivated.
                var activeQuestionnaire = await repo.Items
                    .AsTracking()
                    .Where(x => x.QuestionnaireTypeId == request.Request.QuestionnaireTypeId && x.Level == request.Request.Level && x.RoleId == request.Request.RoleId && x.BusinessUnitId == request.Request.BusinessUnitId && x.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value)
                    .FirstOrDefaultAsync(cancellationToken);
                
                if (activeQuestionnaire is not null) activeQuestionnaire.QuestionnaireStatusId = QuestionnaireStatuses.Inactive.Value;
            }
            
            // The Guid is made here rather than by the database, so it can be returned right after
            // saving. Created and updated fields start with the same user, with times read in UTC
            // from the injected TimeProvider.
            var questionnaire = new Questionnaire
            {
                QuestionnaireId = Guid.NewGuid(),
                QuestionnaireName = request.Request.QuestionnaireName,
                QuestionnaireTypeId = request.Request.QuestionnaireTypeId,
                QuestionnaireStatusId = request.Request.QuestionnaireStatusId,
                Level = request.Request.Level,
                RoleId = request.Request.RoleId,
                BusinessUnitId = request.Request.BusinessUnitId,
                CreatedDateUtc = timeProvider.GetUtcNow().UtcDateTime,
                CreatedByUserAccountId = request.UserAccountId,
                UpdatedDateUtc = timeProvider.GetUtcNow().UtcDateTime,
                UpdatedByUserAccountId = request.UserAccountId,
            };
            
            repo.Add(questionnaire);
            
            // Persists the insert and any deactivation together.
            await repo.SaveChangesAsync(cancellationToken);

            // IsConflict stays at its default here; the conflict answer is only built by the early
            // return above.
            return new AddQuestionnaireResponse { QuestionnaireId = questionnaire.QuestionnaireId, IsAdded = true };
        }
    }
    
    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            // The name must be non-empty and at most 100 characters long.
            RuleFor(x => x.Request.QuestionnaireName)
                .NotEmpty().WithMessage("A valid name is required.")
                .MaximumLength(100);
            
            // Each id rule below passes only if TryFromValue finds a defined value in the matching
            // enumeration type.
            RuleFor(x => x.Request.QuestionnaireTypeId)
                .Must(typeId => QuestionnaireTypes.TryFromValue(typeId, out _))
                .WithMessage("A valid type is required.");
            
            // Level must lie in 1 to 5 inclusive: 1 and 5 pass, 0 and 6 fail.
            RuleFor(x => x.Request.Level)
                .InclusiveBetween(1, 5)
                .WithMessage("A valid level from 1 to 5 is required.");

            RuleFor(x => x.Request.RoleId)
                .Must(typeId => Roles.TryFromValue(typeId, out _))
                .WithMessage("A valid role is required.");

            RuleFor(x => x.Request.BusinessUnitId)
                .Must(typeId => BusinessUnits.TryFromValue(typeId, out _))
                .WithMessage("A valid business unit is required.");

            RuleFor(x => x.Request.QuestionnaireStatusId)
                .Must(typeId => QuestionnaireStatuses.TryFromValue(typeId, out _))
                .WithMessage("A valid questionnaire status is required.");
        }
    }
}
