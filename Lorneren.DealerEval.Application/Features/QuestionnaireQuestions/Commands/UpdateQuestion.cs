/*
 * Updates one existing questionnaire question from a MediatR command. A FluentValidation validator
 * checks the command's shape, allowed values and dates. The handler loads the parent
 * questionnaire, enforces which categories its type allows, then loads the question within that
 * questionnaire, copies the model's fields onto it and saves. Both loads use AsTracking, so the
 * field assignments in Handle are what SaveChangesAsync writes.
 */
using System.Net;

using Ardalis.SmartEnum;
using FluentValidation;

using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;

using MediatR;

using Microsoft.EntityFrameworkCore;


namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;

public static class UpdateQuestion
{
    /// <summary>
    /// Both IDs are needed because the question is only looked up inside the given questionnaire;
    /// UserAccountId is recorded as the updater.
    /// </summary>
    public record Command(
        Guid QuestionnaireId,
        Guid QuestionnaireQuestionId,
        QuestionModel Question,
        int UserAccountId) : IRequest<Unit>;

    internal class Handler : IRequestHandler<Command, Unit>
    {
        private readonly IRepository<QuestionnaireQuestion> _repo;
        private readonly IRepository<Questionnaire> _questionnaireRepo;
        private readonly TimeProvider _timeProvider;
        
        public Handler(
            IRepository<QuestionnaireQuestion> repo,
            IRepository<Questionnaire> questionnaireRepo,
            TimeProvider timeProvider)
        {
            _repo = repo;
            _questionnaireRepo = questionnaireRepo;
            _timeProvider = timeProvider;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            var question = await ValidateAsync(request, cancellationToken);

            question.QuestionCategory = request.Question.CategoryName;
            // An empty group name is stored as null, so both "" and null clear the group.
            question.QuestionGroup = !string.IsNullOrEmpty(request.Question.GroupName) 
                ? request.Question.GroupName 
                : null;
            question.QuestionDescription = request.Question.QuestionDescription;

            // DateOnly.FromDateTime keeps only the calendar day, so a value at 23:30 is stored as
            // that day with no time.
            question.EffectiveDate = request.Question.EffectiveDate.HasValue 
                ? DateOnly.FromDateTime(request.Question.EffectiveDate.Value) 
                : null;

            question.EndDate = request.Question.EndDate.HasValue 
                ? DateOnly.FromDateTime(request.Question.EndDate.Value) 
                : null;

            question.IsRequired = request.Question.IsRequired;
            // The flag is derived from the count: 0 or a negative count gives false, and 2 gives
            // true.
            question.IsPhotoRequired = request.Question.NumberOfPhotos > 0;
            question.NumberOfPhotos = request.Question.NumberOfPhotos;
            question.Photo1Instructions = request.Question.Photo1Instructions;
            question.Photo2Instructions = request.Question.Photo2Instructions;
            question.Photo3Instructions = request.Question.Photo3Instructions;
            question.Photo4Instructions = request.Question.Photo4Instructions;

            question.FulfillmentTypeId = request.Question.FulfillmentTypeId;
            question.QuestionStatusId = request.Question.QuestionStatusId;
            // Taking the time from the injected TimeProvider lets tests fix the clock.
            question.UpdatedDateUtc = _timeProvider.GetUtcNow().UtcDateTime;
            question.UpdatedByUserAccountId = request.UserAccountId;


            // This persists the question because ValidateAsync returned it as a tracked entity;
            // without tracking, the assignments above would not be saved.
            await _repo.SaveChangesAsync(cancellationToken);
   
            return Unit.Value;
        }

        /// <summary>
        /// Returns the tracked question or throws NotFoundException or DealerEvalException with
        /// BadRequest.
        /// </summary>
        private async Task<QuestionnaireQuestion> ValidateAsync(Command request, CancellationToken cancellationToken)
        {
            var questionnaire = await _questionnaireRepo.Items.AsTracking()
                .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                .FirstOrDefaultAsync(cancellationToken);

            // A missing questionnaire is reported before any category rule is checked.
            NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

            // Compliance questionnaires accept only the Exterior or Interior category names; the
            // comparison is an exact string match.
            if (questionnaire.QuestionnaireTypeId == QuestionnaireTypes.Compliance
                && request.Question.CategoryName != QuestionCategories.Exterior.Name
                && request.Question.CategoryName != QuestionCategories.Interior.Name)
            {
                throw new DealerEvalException(
                    HttpStatusCode.BadRequest,
                    $"{QuestionnaireTypes.Compliance.Name} questionnaires must only have {QuestionCategories.Exterior.Name} or {QuestionCategories.Interior.Name} categories.");
            }

            // SpecialProject questionnaires accept only the SpecialProject category; other
            // questionnaire types have no category restriction here.
            if (questionnaire.QuestionnaireTypeId == QuestionnaireTypes.SpecialProject
                && request.Question.CategoryName != QuestionCategories.SpecialProject.Name)
            {
                throw new DealerEvalException(
                    HttpStatusCode.BadRequest,
                    QuestionnaireTypes.SpecialProject.Name
                        + " questionnaires must only have " + QuestionCategories.SpecialProject.Name + " categories.");
            }

            // Filtering on both IDs means a question that belongs to a different questionnaire is
            // reported as not found.
            var result = await _repo.Items.Include(x => x.Questionnaire).AsTracking()
                .Where(x => x.QuestionnaireQuestionId == request.QuestionnaireQuestionId && x.QuestionnaireId == request.QuestionnaireId)
                .FirstOrDefaultAsync(cancellationToken);

            NotFoundException.ThrowIfNull(result, "A question with the specified ID was not found.");

            return result;
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator(TimeProvider timeProvider)
        {
            // Today is computed once, when the validator is constructed. All date rules compare
            // against that value for as long as this instance is used.
            var today = DateOnly.FromDateTime(timeProvider.GetUtcNow().UtcDateTime);

            RuleFor(x => x.QuestionnaireId)
                .NotEmpty().WithMessage("A valid questionnaire ID is required.");

            RuleFor(x => x.QuestionnaireQuestionId)
                .NotEmpty().WithMessage("A valid question ID is required.");

            RuleFor(x => x.Question.CategoryName)
                .NotEmpty().WithMessage("A valid category is required.")
                .MaximumLength(50);

            RuleFor(x => x.Question.GroupName)
                .MaximumLength(50);

            RuleFor(x => x.Question.QuestionDescription)
                .NotEmpty().WithMessage("A valid description is required.")
                .MaximumLength(200);

            // TryFromValue accepts only values defined on the SmartEnum, so an unknown id fails
            // this rule.
            RuleFor(x => x.Question.FulfillmentTypeId).Must(typeId => FulfillmentTypes.TryFromValue(typeId, out _))
                .WithMessage("A valid fulfillment type is required.");

            RuleFor(x => x.Question.QuestionStatusId).Must(typeId => QuestionStatuses.TryFromValue(typeId, out _))
                .WithMessage("A valid question status is required.");

            // The When guard keeps the rule from reading .Value on a null date.
            When(x => x.Question.EffectiveDate.HasValue, () =>
            {
                RuleFor(y => DateOnly.FromDateTime(y.Question.EffectiveDate!.Value))
                    .GreaterThanOrEqualTo(today)
                    .WithMessage("Effective Date must be today or later.");
            });

            When(x => x.Question.EndDate.HasValue, () =>
            {
                RuleFor(y => DateOnly.FromDateTime(y.Question.EndDate!.Value))
                    .GreaterThanOrEqualTo(today)
                    .WithMessage("End Date must be today or later.");
            });

            // This compares full DateTime values, not days. An end at 17:00 on the same day as an
            // effective time of 09:00 passes, and equal values fail.
            When(x => x.Question is { EffectiveDate: not null, EndDate: not null }, () =>
            {
                RuleFor(y => y.Question.EndDate)
                    .GreaterThan(y => y.Question.EffectiveDate)
                    .WithMessage("End Date must be after Effective Date.");
            });
        }
    }
}
