/*
 * Rewrites the question order of one questionnaire. The handler loads the questionnaire and its
 * questions with tracking. It sets every sort order to zero, then numbers the questions from 1 in
 * the order of the supplied ids, and saves once. The validator only requires a non-empty
 * questionnaire id.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;

public static class UpdateQuestionSort
{
    public record Command(
        Guid QuestionnaireId,
        IList<Guid> Questions,
        int UserAccountId)
        : IRequest<Unit>;

    internal class Handler : IRequestHandler<Command, Unit>
    {
        private readonly IRepository<Questionnaire> _repo;
        private readonly TimeProvider _timeProvider;

        public Handler(IRepository<Questionnaire> repo, TimeProvider timeProvider)
        {
            _repo = repo;
            _timeProvider = timeProvider;
        }

        public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
        {
            // AsTracking makes the edits below tracked entity changes, so the single
            // SaveChangesAsync call writes them.
            var questionnaire = await _repo.Items
                .AsTracking()
                .Include(x => x.QuestionnaireQuestions)
                .Where(x => x.QuestionnaireId == request.QuestionnaireId)
                .FirstOrDefaultAsync(cancellationToken);

            NotFoundException.ThrowIfNull(questionnaire, "A question with the specified ID was not found.");

            // Questions left out of the request keep order 0 and no new update stamp.
            foreach (var item in questionnaire.QuestionnaireQuestions)
            {
                item.SortOrder = 0;
            }

            var i = 1;
            // Unknown ids are skipped, so for questions A, B and C and a request of [C, X, A], C
            // gets 1, A gets 2 and B stays 0. A repeated id is renumbered and leaves a gap.
            foreach (var item in request.Questions)
            {
                var entity = questionnaire.QuestionnaireQuestions.FirstOrDefault(x => x.QuestionnaireQuestionId == item);
                if (entity is not null)
                {
                    entity.SortOrder = i;
                    entity.UpdatedDateUtc = _timeProvider.GetUtcNow().UtcDateTime;
                    entity.UpdatedByUserAccountId = request.UserAccountId;
                    // The counter moves only on a match, so skipped ids don't leave holes in the
                    // numbering.
                    i++;
                }
            }

            await _repo.SaveChangesAsync(cancellationToken);

            return Unit.Value;
        }
    }

    public class Validator : AbstractValidator<Command>
    {
        public Validator()
        {
            // NotEmpty rejects Guid.Empty here.
            RuleFor(x => x.QuestionnaireId)
                .NotEmpty()
                .WithMessage("A valid questionnaire ID is required.");
        }
    }
}
