/*
 * Turns evaluations staged for a session in EvaluationUploads into server rows. For each new
 * evaluation it adds the Evaluation, its answers, one staging row per photo and a first status
 * history row, then saves them all at once. After that it asks IDealerRepository to rebuild the
 * detail rows of the affected dealers. Uploads are deduplicated twice: against evaluations already
 * stored, including ones hidden by query filters, and by evaluation id within the session.
 */
using System.Text.Json;
using Lorneren.DealerEval.Application.Common.Exceptions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;
using DealerAppEvaluationAnswer = Lorneren.DealerEval.Domain.Data.Dealer.Entities.EvaluationAnswer;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class EvaluationUploadRepository(DealerEvalServerContext context, TimeProvider timeProvider, IDealerRepository dealerRepository)
    : Repository<EvaluationUpload>(context, timeProvider), IEvaluationUploadRepository
{
    /// <summary>
    /// Merges the evaluations staged for the session into the tables: each evaluation not already on the server becomes
    /// an Evaluation with its answers (from the Answers JSON), a first status row (Not Compliant when an answer is,
    /// otherwise Compliant) and an EvaluationAnswerImageUpload staging row per photo sent; then the dealers' details are
    /// brought up to date. The creator is the account of CreatedByAuth0Id, else the uploader.
    /// </summary>
    public async Task MergeEvaluationsAsync(Guid sessionId, string auth0Id, CancellationToken cancellationToken = default)
    {
        // The cast to int? lets FirstOrDefaultAsync return null for a missing account, so the
        // check below fails before anything is added to the context.
        var uploaderId = await Context.UserAccounts.Where(u => u.Auth0Id == auth0Id).Select(u => (int?)u.UserAccountId)
            .FirstOrDefaultAsync(cancellationToken);
        NotFoundException.ThrowIfNull(uploaderId, "A user account with the specified ID was not found.");

        var uploads = await Context.EvaluationUploads.Where(u => u.SessionId == sessionId).ToListAsync(cancellationToken);
        var evaluationIds = uploads.Select(u => u.EvaluationId).ToList();
        // IgnoreQueryFilters makes evaluations hidden by a global filter count as existing, so
        // re-uploading one skips it instead of adding it again.
        var existingIds = await Context.Evaluations.IgnoreQueryFilters().Where(e => evaluationIds.Contains(e.EvaluationId))
            .Select(e => e.EvaluationId).ToListAsync(cancellationToken);
        var creatorAuth0Ids = uploads.Select(u => u.CreatedByAuth0Id).Distinct().ToList();
        // Creators are resolved in one query. An Auth0Id with no account falls back to the
        // uploader at GetValueOrDefault below.
        var creatorIds = await Context.UserAccounts.Where(u => creatorAuth0Ids.Contains(u.Auth0Id!))
            .ToDictionaryAsync(u => u.Auth0Id!, u => u.UserAccountId, cancellationToken);

        // DistinctBy keeps the first staged row for each evaluation id, so an evaluation sent
        // twice in one session is added once.
        var newUploads = uploads.Where(u => !existingIds.Contains(u.EvaluationId)).DistinctBy(u => u.EvaluationId).ToList();
        foreach (var upload in newUploads)
        {
            var creatorId = creatorIds.GetValueOrDefault(upload.CreatedByAuth0Id, uploaderId.Value);
            // A null Answers column or JSON null gives no answers. Malformed JSON throws, and
            // because SaveChanges has not yet run, nothing from this call is stored.
            var answers = JsonSerializer.Deserialize<List<DealerAppEvaluationAnswer>>(upload.Answers ?? "[]") ?? [];

            // The completer is also the resolved creator, while UploadedBy is always the caller's
            // account.
            Context.Evaluations.Add(new Evaluation
            {
                EvaluationId = upload.EvaluationId,
                EvaluationTypeId = upload.EvaluationTypeId,
                DealerId = upload.DealerId,
                QuestionnaireId = upload.QuestionnaireId,
                QuestionnaireName = upload.QuestionnaireName,
                QuestionnaireLevel = upload.QuestionnaireLevel,
                QuestionnaireBusinessUnitId = upload.QuestionnaireBusinessUnitId,
                QuestionnaireRoleId = upload.QuestionnaireRoleId,
                QuestionnaireTypeId = upload.QuestionnaireTypeId,
                CreatedDateUtc = upload.CreatedDateUtc,
                CreatedByUserAccountId = creatorId,
                CompletedDateUtc = upload.CompletedDateUtc,
                CompletedByUserAccountId = creatorId,
                UploadedDateUtc = upload.UploadedDateUtc,
                UploadedByUserAccountId = uploaderId.Value,
            });

            // Answer ids keep the app's EvaluationAnswerIdentifier, so the image staging rows
            // below can point at them. Both timestamps use the evaluation's completed date, and a
            // missing status becomes Unanswered.
            Context.EvaluationAnswers.AddRange(answers.Select(a => new EvaluationAnswer
            {
                EvaluationAnswerId = a.EvaluationAnswerIdentifier,
                EvaluationId = upload.EvaluationId,
                QuestionnaireQuestionId = a.QuestionnaireQuestionId,
                QuestionDescription = a.QuestionDescription,
                QuestionCategory = a.QuestionCategory,
                QuestionGroup = a.QuestionGroup ?? "",  // a question without a group: the answer's group is non-nullable
                EffectiveDate = a.EffectiveDate,
                EndDate = a.EndDate,
                NumberOfPhotos = a.NumberOfPhotos,
                IsRequired = a.IsRequired,
                IsPhotoRequired = a.IsPhotoRequired,
                Photo1Instructions = a.Photo1Instructions,
                Photo2Instructions = a.Photo2Instructions,
                Photo3Instructions = a.Photo3Instructions,
                Photo4Instructions = a.Photo4Instructions,
                FulfillmentTypeId = a.FulfillmentTypeId,
                Notes = a.Notes,
                SortOrder = a.SortOrder,
                CreatedDateUtc = upload.CompletedDateUtc,
                UpdatedDateUtc = upload.CompletedDateUtc,
                CreatedByUserAccountId = creatorId,
                UpdatedByUserAccountId = creatorId,
                EvaluationStatusId = a.EvaluationStatusId ?? EvaluationStatuses.Unanswered.Value,
            }));

            // Each answer's four photo slots become tuples, and a slot whose Content is null or
            // empty is dropped. An empty photo id gets a new Guid. For example, photos in slots 1
            // and 3 give two rows at positions 1 and 3.
            Context.EvaluationAnswerImageUploads.AddRange(answers.SelectMany(a => new[]
                {
                    (Position: 1, Id: a.Photo1Id, Content: a.Photo1Content, ContentType: a.Photo1ContentType, FileName: a.Photo1FileName, Size: a.Photo1Size),
                    (Position: 2, Id: a.Photo2Id, Content: a.Photo2Content, ContentType: a.Photo2ContentType, FileName: a.Photo2FileName, Size: a.Photo2Size),
                    (Position: 3, Id: a.Photo3Id, Content: a.Photo3Content, ContentType: a.Photo3ContentType, FileName: a.Photo3FileName, Size: a.Photo3Size),
                    (Position: 4, Id: a.Photo4Id, Content: a.Photo4Content, ContentType: a.Photo4ContentType, FileName: a.Photo4FileName, Size: a.Photo4Size),
                }
                .Where(p => !string.IsNullOrEmpty(p.Content))
                .Select(p => new EvaluationAnswerImageUpload
                {
                    EvaluationAnswerImageId = p.Id == Guid.Empty ? Guid.NewGuid() : p.Id,
                    EvaluationAnswerId = a.EvaluationAnswerIdentifier,
                    SessionId = sessionId,
                    Position = p.Position,
                    Content = p.Content,
                    ContentType = p.ContentType,
                    FileName = p.FileName,
                    Size = p.Size,
                })));

            // The first status is Not Compliant when any answer is Not Compliant, otherwise
            // Compliant. Unanswered or missing answer statuses do not change this.
            Context.EvaluationStatusHistories.Add(new EvaluationStatusHistory
            {
                EvaluationId = upload.EvaluationId,
                EvaluationStatusId = answers.Any(a => a.EvaluationStatusId == EvaluationStatuses.NotCompliant.Value)
                    ? EvaluationStatuses.NotCompliant.Value
                    : EvaluationStatuses.Compliant.Value,
                CreatedByUserAccountId = creatorId,
                CreatedDateUtc = upload.CompletedDateUtc,
            });
        }

        // One save writes every new evaluation. Details are rebuilt only when something was added,
        // once per distinct dealer, and after the save because MergeDealerDetailAsync reads the
        // stored evaluations.
        await Context.SaveChangesAsync(cancellationToken);
        if (newUploads.Count > 0)
        {
            await dealerRepository.MergeDealerDetailAsync(newUploads.Select(u => u.DealerId).Distinct().ToList(), cancellationToken);
        }
    }
}
