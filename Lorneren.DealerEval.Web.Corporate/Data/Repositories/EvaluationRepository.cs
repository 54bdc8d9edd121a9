/*
 * Builds the evaluation sync payload for the dealer app. It gets the account's visible dealer ids
 * through IUserAccountRepository and picks the EvaluationList rows to send. It then loads their
 * answers and answer history in one batched query each and folds both into a JSON string per
 * evaluation.
 */
using System.Text.Json;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class EvaluationRepository(DealerEvalServerContext context, TimeProvider timeProvider, IUserAccountRepository userAccountRepository)
    : Repository<Evaluation>(context, timeProvider), IEvaluationRepository
{
    /// <summary>
    /// The evaluations (EvaluationList view) of the dealers the account may see (its UserAccountDetail): all of them on a
    /// first sync, afterwards those the device does not hold and those whose status or answers changed since the last sync.
    /// Answers (with their images) and History (EvaluationAnswerHistoryList) are JSON arrays with PascalCase keys.
    /// </summary>
    public async Task<IList<EvaluationListForSyncItem>> GetEvaluationListForSyncAsync(int userAccountId, EvaluationSyncRequest request, CancellationToken cancellationToken)
    {
        // The account's Auth0Id is looked up only to call GetUserAccountDetailByAuth0IdAsync.
        // FirstAsync throws on an unknown account id.
        var auth0Id = await Context.UserAccounts.Where(u => u.UserAccountId == userAccountId).Select(u => u.Auth0Id).FirstAsync(cancellationToken);
        var detail = await userAccountRepository.GetUserAccountDetailByAuth0IdAsync(auth0Id!, cancellationToken);
        // DealerIds is comma-separated text; for example, "4,7," gives [4, 7]. int.Parse throws on
        // a non-numeric entry but accepts surrounding spaces.
        var dealerIds = detail.DealerIds.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        // A null ExistingEvaluationIds is treated as empty.
        var existingIds = request.ExistingEvaluationIds ?? [];
        var since = request.LastSyncDateUtc;

        // The history test runs as a subquery inside the same statement. The inner join to
        // UserAccounts on the creator drops any evaluation whose CreatedByUserAccountId matches no
        // account.
        var evaluations = await Context.EvaluationLists
            .Where(e => dealerIds.Contains(e.DealerId))
            .Where(e => since == null || !existingIds.Contains(e.EvaluationId) || e.LatestEvaluationStatusDateUtc > since
                || Context.EvaluationAnswerHistoryLists.Any(h => h.EvaluationId == e.EvaluationId && h.ChangedDateUtc > since))
            .Join(Context.UserAccounts, e => e.CreatedByUserAccountId, u => u.UserAccountId, (e, u) => new { Evaluation = e, CreatedBy = u })
            .ToListAsync(cancellationToken);
        // Answers and history are fetched once for all chosen ids and grouped by evaluation,
        // rather than queried per evaluation. A lookup gives an empty group for an evaluation with
        // none, and that serializes as [].
        var ids = evaluations.Select(e => e.Evaluation.EvaluationId).ToList();
        // Answers are ordered by SortOrder here and their images by Position below. The Includes
        // are needed because the mapping runs in memory and reads FulfillmentType and the images
        // from the loaded entities.
        var answers = (await Context.EvaluationAnswers.Where(a => ids.Contains(a.EvaluationId))
                .Include(a => a.FulfillmentType).Include(a => a.EvaluationAnswerImages)
                .OrderBy(a => a.SortOrder).ToListAsync(cancellationToken))
            .ToLookup(a => a.EvaluationId);
        // History is sent oldest change first.
        var history = (await Context.EvaluationAnswerHistoryLists.Where(h => ids.Contains(h.EvaluationId))
                .OrderBy(h => h.ChangedDateUtc).ToListAsync(cancellationToken))
            .ToLookup(h => h.EvaluationId);

        // Each EvaluationAnswerId that is null in the history is sent as Guid.Empty.
        return evaluations.Select(x => new EvaluationListForSyncItem
        {
            EvaluationId = x.Evaluation.EvaluationId,
            EvaluationTypeId = x.Evaluation.EvaluationTypeId,
            DealerId = x.Evaluation.DealerId,
            QuestionnaireId = x.Evaluation.QuestionnaireId,
            QuestionnaireName = x.Evaluation.QuestionnaireName,
            QuestionnaireLevel = x.Evaluation.QuestionnaireLevel,
            QuestionnaireBusinessUnitId = x.Evaluation.QuestionnaireBusinessUnitId,
            QuestionnaireRoleId = x.Evaluation.QuestionnaireRoleId,
            CreatedDateUtc = x.Evaluation.CreatedDateUtc,
            CompletedDateUtc = x.Evaluation.CompletedDateUtc,
            UploadedDateUtc = x.Evaluation.UploadedDateUtc,
            CreatedByAuth0Id = x.CreatedBy.Auth0Id,
            CreatedByFirstName = x.CreatedBy.FirstName,
            CreatedByLastName = x.CreatedBy.LastName,
            CreatedByEmailAddress = x.CreatedBy.EmailAddress,
            EvaluationStatusId = x.Evaluation.EvaluationStatusId,
            LastEvaluationStatusDateUtc = x.Evaluation.LatestEvaluationStatusDateUtc,
            Answers = JsonSerializer.Serialize(answers[x.Evaluation.EvaluationId].Select(a => new EvaluationAnswerForSyncResponse
            {
                EvaluationAnswerId = a.EvaluationAnswerId,
                QuestionnaireQuestionId = a.QuestionnaireQuestionId,
                QuestionCategory = a.QuestionCategory,
                QuestionGroup = a.QuestionGroup,
                QuestionDescription = a.QuestionDescription,
                EffectiveDate = a.EffectiveDate,
                EndDate = a.EndDate,
                IsRequired = a.IsRequired,
                IsPhotoRequired = a.IsPhotoRequired,
                NumberOfPhotos = a.NumberOfPhotos,
                Photo1Instructions = a.Photo1Instructions!,
                Photo2Instructions = a.Photo2Instructions!,
                Photo3Instructions = a.Photo3Instructions!,
                Photo4Instructions = a.Photo4Instructions!,
                FulfillmentTypeId = a.FulfillmentTypeId,
                FulfillmentTypeName = a.FulfillmentType.FulfillmentTypeName,
                Notes = a.Notes!,
                EvaluationStatusId = a.EvaluationStatusId,
                SortOrder = a.SortOrder,
                AnswerImages = a.EvaluationAnswerImages.OrderBy(i => i.Position).Select(i => new EvaluationAnswerImageForSyncResponse
                {
                    EvaluationAnswerImageId = i.EvaluationAnswerImageId,
                    Position = i.Position,
                    ContentType = i.ContentType,
                    Size = i.Size,
                    FileName = i.FileName,
                    Url = i.Url,
                }).ToList(),
            })),
            History = JsonSerializer.Serialize(history[x.Evaluation.EvaluationId].Select(h => new EvaluationHistoryForSyncResponse
            {
                EvaluationAnswerId = h.EvaluationAnswerId ?? Guid.Empty,
                QuestionDescription = h.QuestionDescription!,
                FieldName = h.FieldName,
                OldValue = h.OldValue!,
                NewValue = h.NewValue!,
                ChangedBy = h.ChangedBy!,
                ChangedDateUtc = h.ChangedDateUtc,
                ChangeReason = h.ChangeReason!,
            })),
        }).ToList();
    }
}
