/*
 * Copies one question of a questionnaire as a new question in the same questionnaire and returns
 * the new question's ID. Handle loads the source by both IDs and fails with NotFoundException if
 * there is no match. GetNextSortOrder then places the copy after the last question in its
 * category, or in its group when one is set. The copy keeps every listed field, but its
 * description gets " (COPY)" added and its SortOrder is new. Validator rejects empty GUIDs for
 * both IDs.
 */
using AutoMapper;
using FluentValidation;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;

public static class CloneQuestion
{
  public record Command(Guid QuestionnaireId, Guid QuestionnaireQuestionId, int UserAccountId) : IRequest<Guid>;

  internal class Handler : IRequestHandler<Command, Guid>
  {
    private readonly IRepository<QuestionnaireQuestion> _repo;
    public Handler(IRepository<QuestionnaireQuestion> repo)
    {
      _repo = repo;
    }

    public async Task<Guid> Handle(Command request, CancellationToken cancellationToken)
    {
      // The question must match both the question ID and the questionnaire ID, so a question ID
      // paired with the wrong questionnaire gives null and leads to the not-found error.
      var question = await _repo.Items.Include(x => x.Questionnaire)
        .Where(x => x.QuestionnaireQuestionId == request.QuestionnaireQuestionId && x.QuestionnaireId == request.QuestionnaireId)
        .FirstOrDefaultAsync(cancellationToken);

      NotFoundException.ThrowIfNull(question, "A question with the specified ID was not found.");

      // The source question itself meets the sort-order filter, so the copy's SortOrder is always
      // higher than the source's.
      var sortOrder = await GetNextSortOrder(question, cancellationToken);

      var newQuestion = new QuestionnaireQuestion
      {
        QuestionnaireId = question.QuestionnaireId,
        QuestionCategory = question.QuestionCategory,
        QuestionGroup = question.QuestionGroup,
        QuestionDescription = question.QuestionDescription + " (COPY)",
        EffectiveDate = question.EffectiveDate,
        EndDate = question.EndDate,
        IsRequired = question.IsRequired,
        IsPhotoRequired = question.IsPhotoRequired,
        NumberOfPhotos = question.NumberOfPhotos,
        Photo1Instructions = question.Photo1Instructions,
        Photo2Instructions = question.Photo2Instructions,
        Photo3Instructions = question.Photo3Instructions,
        Photo4Instructions = question.Photo4Instructions,
        FulfillmentTypeId = question.FulfillmentTypeId,
        QuestionStatusId = question.QuestionStatusId,
        SortOrder = sortOrder,
        CreatedDateUtc = question.CreatedDateUtc,
        UpdatedDateUtc = question.UpdatedDateUtc,
        CreatedByUserAccountId = question.CreatedByUserAccountId,
        UpdatedByUserAccountId = question.UpdatedByUserAccountId
      };

      _repo.Add(newQuestion);
      await _repo.SaveChangesAsync(cancellationToken);

      // The ID is read only after Add and SaveChangesAsync have run.
      return newQuestion.QuestionnaireQuestionId;
    }

    private async Task<int> GetNextSortOrder(QuestionnaireQuestion question, CancellationToken cancellationToken)
    {
      // Questions are matched on the same questionnaire and category; the group narrows the match
      // only when it is non-empty.
      var oQuery = _repo.Items.Where(x => x.QuestionnaireId == question.QuestionnaireId && x.QuestionCategory == question.QuestionCategory);

      if (!string.IsNullOrEmpty(question.QuestionGroup))
      {
        oQuery = oQuery.Where(x => x.QuestionGroup == question.QuestionGroup);
      }

      // FirstOrDefaultAsync gives the highest SortOrder, or 0 when no rows match, and 1 is added:
      // sort orders 1, 2 and 5 give 6.
      return await oQuery.OrderByDescending(x => x.SortOrder).Select(x => x.SortOrder).FirstOrDefaultAsync(cancellationToken) + 1;
    }
  }

  public class Validator : AbstractValidator<Command>
  {
    public Validator()
    {
      // On a Guid, NotEmpty rejects Guid.Empty.
      RuleFor(x => x.QuestionnaireId).NotEmpty().WithMessage("A valid questionnaire ID is required.");
      RuleFor(x => x.QuestionnaireQuestionId).NotEmpty().WithMessage("A valid question ID is required.");
    }
  }
}
