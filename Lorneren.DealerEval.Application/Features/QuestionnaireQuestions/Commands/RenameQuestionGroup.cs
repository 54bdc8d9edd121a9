/*
 * Renames a question group inside one questionnaire. The Command carries the questionnaire ID, the
 * old and new group names and the acting user. The Validator requires the ID and both names. The
 * Handler checks that the questionnaire exists before passing the rename to the repository.
 */
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands
{
	public static class RenameQuestionGroup
	{
		public record Command(Guid QuestionnaireId, RenameQuestionGroupRequest Request, int UserAccountId) : IRequest<Unit>;

		internal class Handler(IQuestionnaireRepository _repo) : IRequestHandler<Command, Unit>
		{
			public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
			{
				// Throws NotFoundException when no questionnaire has this ID, so the rename is
				// never attempted for an unknown questionnaire.
				NotFoundException.ThrowIfNull(await _repo.Items.AsTracking().Where(x => x.QuestionnaireId == request.QuestionnaireId).FirstOrDefaultAsync(cancellationToken), "A questionnaire with the specified ID was not found.");

				await _repo.RenameQuestionnaireQuestionGroupAsync(request.QuestionnaireId, request.Request.FromName, request.Request.ToName, request.UserAccountId, cancellationToken);

				return Unit.Value;
			}
		}

		public class Validator : AbstractValidator<Command>
		{
			public Validator()
			{
				RuleFor(x => x.QuestionnaireId).NotEmpty().WithMessage("A valid questionnaire ID is required.");
				RuleFor(x => x.Request.FromName).NotEmpty().WithMessage("A valid from name is required.");
				// Only the new name is limited to 50 characters; the old name just has to be
				// non-empty.
				RuleFor(x => x.Request.ToName).NotEmpty().WithMessage("A valid to name is required.").MaximumLength(50);
			}
		}
	}
}
