/*
 * Deletes a single question of a questionnaire. Handle loads the question by both IDs and throws
 * NotFoundException if there is no match. It then passes the question and the acting user's ID to
 * the repository's DeleteAsync and returns Unit.Value.
 */
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;

public static class DeleteQuestion
{
  public record Command(Guid QuestionnaireId, Guid QuestionnaireQuestionId, int UserAccountId) : IRequest<Unit>;

  internal class Handler : IRequestHandler<Command, Unit>
  {
    private readonly IRepository<QuestionnaireQuestion> _repo;
    public Handler(IRepository<QuestionnaireQuestion> repo)
    {
      _repo = repo;
    }

    public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
    {
      // AsTracking makes the repository's context track the loaded entity when it is handed to
      // DeleteAsync; both IDs must match, as in the clone command.
      var question = await _repo.Items.AsTracking()
        .Where(x => x.QuestionnaireQuestionId == request.QuestionnaireQuestionId && x.QuestionnaireId == request.QuestionnaireId)
        .FirstOrDefaultAsync(cancellationToken);

      NotFoundException.ThrowIfNull(question, "A question with the specified ID was not found.");

      // The user account ID goes with the entity, so DeleteAsync gets both the question and who
      // asked for the delete.
      await _repo.DeleteAsync(question, request.UserAccountId, cancellationToken);

      return Unit.Value;
    }
  }

  public class Validator : AbstractValidator<Command>
  {
    public Validator()
    {
      RuleFor(x => x.QuestionnaireId).NotEmpty().WithMessage("A valid questionnaire ID is required.");
      RuleFor(x => x.QuestionnaireQuestionId).NotEmpty().WithMessage("A valid question ID is required.");
    }
  }
}
