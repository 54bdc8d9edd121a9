/*
 * Renames a question category within one questionnaire, after checking the new name against the
 * questionnaire's type. Handle first awaits ValidateAsync, which loads the questionnaire and
 * throws before any rename happens. The rename itself is done by the repository's
 * RenameQuestionnaireQuestionCategoryAsync, which receives the from and to names and the user ID.
 * Validator requires a questionnaire ID, both names, and a to-name of at most 50 characters.
 */
using System.Net;
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;

public static class RenameQuestionCategory
{
  public record Command(Guid QuestionnaireId, RenameQuestionCategoryRequest Request, int UserAccountId) : IRequest<Unit>;

  internal class Handler : IRequestHandler<Command, Unit>
  {
    private readonly IQuestionnaireRepository _repo;
    public Handler(IQuestionnaireRepository repo)
    {
      _repo = repo;
    }

    public async Task<Unit> Handle(Command request, CancellationToken cancellationToken)
    {
      // ValidateAsync throws on a missing questionnaire or a category not allowed for its type, so
      // the rename call below runs only when these checks pass.
      await ValidateAsync(request, cancellationToken);

      await _repo.RenameQuestionnaireQuestionCategoryAsync(request.QuestionnaireId, request.Request.FromName, request.Request.ToName, request.UserAccountId, cancellationToken);

      return Unit.Value;
    }

    private async Task ValidateAsync(Command request, CancellationToken cancellationToken)
    {
      var questionnaire = await _repo.Items.AsTracking().Where(x => x.QuestionnaireId == request.QuestionnaireId).FirstOrDefaultAsync(cancellationToken);

      NotFoundException.ThrowIfNull(questionnaire, "A questionnaire with the specified ID was not found.");

      // The != checks are ordinal and case-sensitive, so ToName must equal a category Name
      // exactly; a Compliance questionnaire accepts only the Exterior or Interior name.
      if (questionnaire.QuestionnaireTypeId == QuestionnaireTypes.Compliance &&
        request.Request.ToName != QuestionCategories.Exterior.Name && request.Request.ToName != QuestionCategories.Interior.Name)
      {
        throw new DealerEvalException(HttpStatusCode.BadRequest, $"{QuestionnaireTypes.Compliance.Name} questionnaires must only have {QuestionCategories.Exterior.Name} or {QuestionCategories.Interior.Name} categories.");
      }

      // A SpecialProject questionnaire accepts only the SpecialProject category name;
      // questionnaires of any other type have no restriction on ToName here.
      if (questionnaire.QuestionnaireTypeId == QuestionnaireTypes.SpecialProject &&
        request.Request.ToName != QuestionCategories.SpecialProject.Name)
      {
        throw new DealerEvalException(HttpStatusCode.BadRequest, $"{QuestionnaireTypes.SpecialProject.Name} questionnaires must only have {QuestionCategories.SpecialProject.Name} categories.");
      }
    }
  }

  public class Validator : AbstractValidator<Command>
  {
    public Validator()
    {
      RuleFor(x => x.QuestionnaireId).NotEmpty().WithMessage("A valid questionnaire ID is required.");
      // FromName is only checked for being non-empty; it is not matched against existing
      // categories before the repository receives it.
      RuleFor(x => x.Request.FromName).NotEmpty().WithMessage("A valid from name is required.");
      RuleFor(x => x.Request.ToName).NotEmpty().WithMessage("A valid to name is required.").MaximumLength(50);
    }
  }
}
