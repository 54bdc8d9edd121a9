/*
 * Updates a questionnaire's status and settings through a MediatR command, guarding against two
 * active questionnaires that share type, level, role and business unit. The Validator checks name
 * length and level range, and checks that each ID maps to a known value. The Handler loads the
 * target as tracked and looks for an active clash. It then either answers IsConflict or, when
 * Force is set, marks the clashing one inactive. Status, audit fields and, unless the new status
 * is inactive, the other settings are then written in one SaveChangesAsync call, and the response
 * reports IsUpdated.
 */
namespace Lorneren.DealerEval.Application.Features.Questionnaires.Commands;

using Data.Repositories;
using Domain.Data.Server.Entities;
using Domain.Data.Server.Enums;
using FluentValidation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Models;
using Common.Exceptions;

public static class UpdateQuestionnaire
{
    public record Command(Guid QuestionnaireId, UpdateQuestionnaireRequest Request, int UserAccountId) : IRequest<UpdateQuestionnaireResponse>;

    internal class Handler(IQuestionnaireRepository repo, TimeProvider timeProvider) : IRequestHandler<Command, UpdateQuestionnaireResponse>
    {
        public async Task<UpdateQuestionnaireResponse> Handle(Command request, CancellationToken cancellationToken)
        {
            // Loaded with tracking so the property assignments below are persisted by
            // SaveChangesAsync.
            var questionnaire = await repo.Items.AsTracking()
                .FirstOrDefaultAsync(x => x.QuestionnaireId == request.QuestionnaireId, cancellationToken);

            NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

            // If the new status is active, check if an active one already exists with the same type, level, role, and business unit (and if force was not set to true).
            if (request.Request.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value)
            {
                // The match uses the requested settings, not the stored ones, and excludes the
                // questionnaire itself; e.g. reactivating it with unchanged settings never clashes
                // with its own row.
                var conflictExists = await repo.Items.AnyAsync(x => x.QuestionnaireId != request.QuestionnaireId
                                                                    && x.QuestionnaireTypeId == request.Request.QuestionnaireTypeId
                                                                    && x.Level == request.Request.Level
                                                                    && x.RoleId == request.Request.RoleId
                                                                    && x.BusinessUnitId == request.Request.BusinessUnitId
                                                                    && x.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value,
                                                                    cancellationToken);

                // If an active questionnaire with the same settings already exists, do either:
                //  - return a conflict response if the force wasn't set
                //  - set the current active one to inactive if forced
                if (conflictExists && !request.Request.Force)
                {
                    // Return that there is a conflict.
                    return new UpdateQuestionnaireResponse { IsConflict = true };
                }
            }

            // A second, tracked query with the same criteria is needed because AnyAsync above only
            // yields a boolean, and the entity must be loaded to change its status.
            if (request.Request.Force)
            {
                var conflictingQuestionnaire = await repo.Items.AsTracking()
                    .FirstOrDefaultAsync(x => x.QuestionnaireId != request.QuestionnaireId
                                            && x.QuestionnaireTypeId == request.Request.QuestionnaireTypeId
                                            && x.Level == request.Request.Level
                                            && x.RoleId == request.Request.RoleId
                                            && x.BusinessUnitId == request.Request.BusinessUnitId
                                            && x.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value,
                                            cancellationToken);

                // FirstOrDefaultAsync returns at most one row, so only that match is set inactive;
                // the change is written by the SaveChangesAsync call below.
                if (conflictingQuestionnaire is not null)
                {
                    // Already validated that force is true, set the conflicting questionnaire to inactive.
                    conflictingQuestionnaire.QuestionnaireStatusId = QuestionnaireStatuses.Inactive.Value;
                }
            }

            // Status is assigned first because the check below reads the new value: a request
            // setting Inactive updates only status and audit fields, leaving name, type, level,
            // role and business unit as stored.
            questionnaire.QuestionnaireStatusId = request.Request.QuestionnaireStatusId;

            // Update the modified date/time and user.
            questionnaire.UpdatedDateUtc = timeProvider.GetUtcNow().UtcDateTime;
            questionnaire.UpdatedByUserAccountId = request.UserAccountId;

            if (questionnaire.QuestionnaireStatusId != QuestionnaireStatuses.Inactive)
            {
                questionnaire.QuestionnaireName = request.Request.QuestionnaireName;
                questionnaire.QuestionnaireTypeId = request.Request.QuestionnaireTypeId;
                questionnaire.Level = request.Request.Level;
                questionnaire.RoleId = request.Request.RoleId;
                questionnaire.BusinessUnitId = request.Request.BusinessUnitId;
            }

            // The conflict return above exits before this point, so in that case nothing is saved.
            await repo.SaveChangesAsync(cancellationToken);

            return new UpdateQuestionnaireResponse { IsUpdated = true };
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            RuleFor(x => x.Request.QuestionnaireName)
                .NotEmpty()
                .WithMessage("A valid name is required.")
                .MaximumLength(100);

            // Each ID rule passes only if TryFromValue on its enum type finds a defined value for
            // the integer; the out result is discarded.
            RuleFor(x => x.Request.QuestionnaireTypeId)
                .Must(typeId => QuestionnaireTypes.TryFromValue(typeId, out _))
                .WithMessage("A valid type is required.");

            // Inclusive bounds: 1 and 5 pass, 0 and 6 fail.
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
