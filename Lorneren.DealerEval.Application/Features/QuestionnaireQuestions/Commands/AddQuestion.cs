/*
 * Adds one question to an existing questionnaire through a MediatR command and returns the new
 * question's ID. The validator checks the request's shape: required text, lengths, known
 * fulfillment and status values, and dates. The handler then checks that the question's category
 * suits the questionnaire's type, saves the new question with a placeholder sort order, and
 * re-sorts every question in that questionnaire. The final order is saved by sending an
 * UpdateQuestionSort command through the mediator, so adding a question takes two separate
 * persistence steps.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System.Net;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands
{
    public static class AddQuestion
    {
        /// <summary>
        /// UserAccountId is recorded as both the creator and the last updater of the new question.
        /// It is also passed on to the sort update.
        /// </summary>
        public record Command(
            Guid QuestionnaireId,
            QuestionModel Question,
            int UserAccountId
            ) : IRequest<Guid>;

        internal class Handler : IRequestHandler<Command, Guid>
        {
            private readonly IRepository<QuestionnaireQuestion> _repo;
            private readonly IRepository<Questionnaire> _questionnaireRepo;
            private readonly TimeProvider _timeProvider;

            /// <summary>
            /// Used only to dispatch the sort update after the question is saved.
            /// </summary>
            private readonly IMediator _mediator;

            public Handler(
                IRepository<QuestionnaireQuestion> repo,
                IRepository<Questionnaire> questionnaireRepo,
                TimeProvider timeProvider,
                IMediator mediator
                )
            {
                _repo = repo;
                _questionnaireRepo = questionnaireRepo;
                _timeProvider = timeProvider;
                _mediator = mediator;
            }

            public async Task<Guid> Handle(Command request, CancellationToken cancellationToken)
            {
                // Runs before the entity is built, so a request that breaks the category rules
                // never reaches the repository.
                await ValidateAsync(request, cancellationToken);

                var question = new QuestionnaireQuestion
                {
                    QuestionnaireQuestionId = Guid.NewGuid(),
                    QuestionnaireId = request.QuestionnaireId,
                    QuestionCategory = request.Question.CategoryName,
                    QuestionGroup = !String.IsNullOrEmpty(request.Question.GroupName) ? request.Question.GroupName : null,
                    QuestionDescription = request.Question.QuestionDescription,
                    EffectiveDate = request.Question.EffectiveDate == null ? null : DateOnly.FromDateTime(request.Question.EffectiveDate!.Value),
                    EndDate = request.Question.EndDate == null ? null : DateOnly.FromDateTime(request.Question.EndDate!.Value),
                    IsRequired = request.Question.IsRequired,
                    IsPhotoRequired = request.Question.NumberOfPhotos > 0,
                    NumberOfPhotos = request.Question.NumberOfPhotos,
                    Photo1Instructions = request.Question.Photo1Instructions,
                    Photo2Instructions = request.Question.Photo2Instructions,
                    Photo3Instructions = request.Question.Photo3Instructions,
                    Photo4Instructions = request.Question.Photo4Instructions,
                    FulfillmentTypeId = request.Question.FulfillmentTypeId,
                    QuestionStatusId = request.Question.QuestionStatusId,
                    CreatedDateUtc = _timeProvider.GetUtcNow().UtcDateTime,
                    CreatedByUserAccountId = request.UserAccountId,
                    UpdatedDateUtc = _timeProvider.GetUtcNow().UtcDateTime,
                    UpdatedByUserAccountId = request.UserAccountId,
                    SortOrder = 99999
                };

                _repo.Add(question);
                // The save must happen before UpdateSortOrder so its query includes the new row.
                // If the later sort step fails, the question stays saved.
                await _repo.SaveChangesAsync(cancellationToken);

                await UpdateSortOrder(request, cancellationToken);

                return question.QuestionnaireQuestionId;
            }

            private async Task ValidateAsync(Command request, CancellationToken cancellationToken)
            {
                var questionnaire = await _questionnaireRepo.Items
                    .AsTracking()
                    .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                    .FirstOrDefaultAsync(cancellationToken);

                NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

                // Compliance questionnaires accept only the Exterior and Interior categories, and
                // Special Project questionnaires accept only the Special Project category. Any
                // other questionnaire type accepts any category.
                if (questionnaire.QuestionnaireTypeId == QuestionnaireTypes.Compliance.Value 
                    && request.Question.CategoryName != QuestionCategories.Exterior.Name
                    && request.Question.CategoryName != QuestionCategories.Interior.Name)
                {
                    throw new DealerEvalException(HttpStatusCode.BadRequest, $"{QuestionnaireTypes.Compliance.Name} questionnaires must only have {QuestionCategories.Exterior.Name} or {QuestionCategories.Interior.Name} categories.");
                }
                else if(questionnaire.QuestionnaireTypeId == QuestionnaireTypes.SpecialProject.Value
                    && request.Question.CategoryName != QuestionCategories.SpecialProject.Name)
                {
                    throw new DealerEvalException(HttpStatusCode.BadRequest, QuestionnaireTypes.SpecialProject.Name + " questionnaires must only have " + QuestionCategories.SpecialProject.Name + " categories.");
                }
            }

            /// <summary>
            /// Groups questions by category and keeps the existing order inside each group, so the
            /// new question ends up last within its own category.
            /// </summary>
            private async Task UpdateSortOrder(Command request, CancellationToken cancellationToken)
            {
                var questionList = await _repo.Items
                        .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                        .OrderBy(x => x.SortOrder)
                        .Select(x => new {
                            x.QuestionnaireQuestionId,
                            x.QuestionCategory,
                            x.SortOrder
                        })
                        .ToListAsync(cancellationToken);

                // Pairs each question with its position in sort order. The lookup below then uses
                // the earliest position of each category to rank that category.
                var categories = questionList
                    .OrderBy(x => x.SortOrder)
                    .Select((x, i) => new
                    {
                        Index = i,
                        x.QuestionCategory,
                        x.QuestionnaireQuestionId
                    })
                    .Distinct()
                    .ToList();

                // Example: A(1), B(2), A(3) and a new B(99999) give A the rank 0 and B the rank 1.
                // The result is A(1), A(3), B(2), then the new B.
                var questionOrder = questionList
                        .OrderBy(x => categories.First(c => c.QuestionCategory == x.QuestionCategory).Index)
                        .ThenBy(x => x.SortOrder)
                        .Select(x => x.QuestionnaireQuestionId)
                        .ToList();

                // Sends the complete ordered list of IDs, and the sort handler assigns the new
                // positions.
                await _mediator.Send(new UpdateQuestionSort.Command(request.QuestionnaireId, questionOrder, request.UserAccountId), cancellationToken);
            }
        }

        public class Validator : AbstractValidator<AddQuestion.Command>
        {
            public Validator(TimeProvider timeProvider)
            {
                // today is fixed when the validator is built, not each time it validates, and it
                // uses the UTC calendar date.
                var today = DateOnly.FromDateTime(timeProvider.GetUtcNow().DateTime);

                RuleFor(x => x.QuestionnaireId)
                    .NotEmpty()
                    .WithMessage("A valid questionnaire ID is required.");

                RuleFor(x => x.Question.CategoryName)
                    .NotEmpty()
                    .WithMessage("A valid category is required.")
                    .MaximumLength(50);

                RuleFor(x => x.Question.GroupName)
                    .MaximumLength(50);

                RuleFor(x => x.Question.QuestionDescription)
                    .NotEmpty()
                    .WithMessage("A valid description is required.")
                    .MaximumLength(200);

                // Only values that the FulfillmentTypes lookup recognises are accepted. Status IDs
                // below follow the same rule with QuestionStatuses.
                RuleFor(x => x.Question.FulfillmentTypeId)
                    .Must(typeId => FulfillmentTypes.TryFromValue(typeId, out var _))
                    .WithMessage("A valid fulfillment type is required.");

                RuleFor(x => x.Question.QuestionStatusId)
                    .Must(typeId => QuestionStatuses.TryFromValue(typeId, out var _))
                    .WithMessage("A valid question status is required.");

                When(x => x.Question.EffectiveDate.HasValue, () =>
                {
                    // The date is compared by calendar day, so any time earlier today still
                    // passes.
                    RuleFor(y => DateOnly.FromDateTime(y.Question.EffectiveDate!.Value))
                    .GreaterThanOrEqualTo(_ => today)
                    .WithMessage("Effective Date must be today or later.");
                });

                When(x => x.Question.EndDate.HasValue, () =>
                {
                    RuleFor(y => DateOnly.FromDateTime(y.Question.EndDate!.Value))
                    .GreaterThanOrEqualTo(_ => today)
                    .WithMessage("End Date must be today or later.");
                });

                // This rule compares the full DateTime values, not only their dates. An end later
                // on the same day as the effective date therefore passes here, even though the
                // handler stores both as the same day.
                When(x => x.Question?.EffectiveDate != null && x.Question?.EndDate != null, () =>
                {
                    RuleFor(y => y.Question.EndDate)
                    .GreaterThan(y => y.Question.EffectiveDate)
                    .WithMessage("End Date must be after Effective Date.");
                });
            }
        }
    }
}
