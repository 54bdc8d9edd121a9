/*
 * Reads and writes questionnaires through the shared Repository base. The sync list for an account
 * comes from two queries: the questionnaire rows first, then all their questions at once, which
 * are grouped in memory and serialized into each item. Cloning copies a questionnaire and its
 * questions in one save under fresh Guids. Renaming a question category or group goes through
 * UpdateQuestionsAsync, which loads the matching rows tracked, edits them in memory and saves
 * once. Each write stamps times from the injected TimeProvider and the acting account id.
 */
using System.Text.Json;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Entities.StoredProcedures;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

public class QuestionnaireRepository(DealerEvalServerContext context, TimeProvider timeProvider)
    : Repository<Questionnaire>(context, timeProvider), IQuestionnaireRepository
{
    /// <summary>
    /// The active questionnaires of the account's business units and roles, each with its live questions as JSON
    /// (the PascalCase keys of QuestionnaireQuestionForSyncResponse, which GetQuestionnairesForSync parses).
    /// </summary>
    public async Task<IList<QuestionnaireListForSyncItem>> GetQuestionnaireListForSyncAsync(int userAccountId, CancellationToken cancellationToken)
    {
        // Left as an unexecuted query so it becomes a subquery of the next one; for an unknown id,
        // account.Any is false for every row and the result is empty.
        var account = Context.UserAccounts.Where(u => u.UserAccountId == userAccountId);
        // A questionnaire qualifies only when it is active and the account has both its business
        // unit and its role; having one of the two is not enough.
        var questionnaires = await Context.QuestionnaireLists
            .Where(q => q.QuestionnaireStatusId == QuestionnaireStatuses.Active.Value
                        && account.Any(u => u.UserAccountBusinessUnits.Any(b => b.BusinessUnitId == q.BusinessUnitId)
                                            && u.UserAccountRoles.Any(r => r.RoleId == q.RoleId)))
            .OrderBy(q => q.QuestionnaireName)
            .ToListAsync(cancellationToken);
        // With no questionnaires this list is empty, the next query returns nothing, and the
        // method returns an empty list.
        var ids = questionnaires.Select(q => q.QuestionnaireId).ToList();
        // All questions for all listed questionnaires come in one round trip, ordered by
        // SortOrder; ToLookup keeps that order within each questionnaire's group.
        var questions = (await Context.QuestionnaireQuestionLists
                .Where(q => ids.Contains(q.QuestionnaireId) && q.DeletedDateUtc == null)
                .OrderBy(q => q.SortOrder)
                .ToListAsync(cancellationToken))
            .ToLookup(q => q.QuestionnaireId);

        // Runs in memory. A lookup returns an empty sequence for a missing key, so a questionnaire
        // with no questions gets "[]"; with default options the JSON keeps the property names as
        // declared, e.g. two questions with SortOrder 1 and 2 become a two-element array in that
        // order.
        return questionnaires.Select(q => new QuestionnaireListForSyncItem
            {
                QuestionnaireId = q.QuestionnaireId,
                QuestionnaireName = q.QuestionnaireName,
                QuestionnaireTypeId = q.QuestionnaireTypeId,
                QuestionnaireTypeName = q.QuestionnaireTypeName,
                Level = q.Level,
                BusinessUnitId = q.BusinessUnitId,
                BusinessUnitName = q.BusinessUnitName,
                RoleId = q.RoleId,
                RoleName = q.RoleName,
                CreatedDateUtc = q.CreatedDateUtc,
                UpdatedDateUtc = q.UpdatedDateUtc,
                CreatedByEmailAddress = q.CreatedByEmailAddress,
                CreatedByName = q.CreatedByName,
                UpdatedByEmailAddress = q.UpdatedByEmailAddress,
                UpdatedByName = q.UpdatedByName,
                Questions = JsonSerializer.Serialize(questions[q.QuestionnaireId].Select(x => new QuestionnaireQuestionForSyncResponse
                {
                    QuestionnaireId = x.QuestionnaireId,
                    QuestionnaireQuestionId = x.QuestionnaireQuestionId,
                    QuestionnaireName = x.QuestionnaireName,
                    QuestionCategory = x.QuestionCategory,
                    QuestionGroup = x.QuestionGroup,
                    QuestionDescription = x.QuestionDescription,
                    EffectiveDate = x.EffectiveDate,
                    EndDate = x.EndDate,
                    IsRequired = x.IsRequired,
                    IsPhotoRequired = x.IsPhotoRequired,
                    NumberOfPhotos = x.NumberOfPhotos,
                    Photo1Instructions = x.Photo1Instructions,
                    Photo2Instructions = x.Photo2Instructions,
                    Photo3Instructions = x.Photo3Instructions,
                    Photo4Instructions = x.Photo4Instructions,
                    FulfillmentTypeId = x.FulfillmentTypeId,
                    FulfillmentTypeName = x.FulfillmentTypeName,
                    QuestionStatusName = x.QuestionStatusName,
                    SortOrder = x.SortOrder,
                    CreatedDateUtc = x.CreatedDateUtc,
                    UpdatedDateUtc = x.UpdatedDateUtc,
                    CreatedByEmailAddress = x.CreatedByEmailAddress,
                    CreatedByName = x.CreatedByName,
                    UpdatedByEmailAddress = x.UpdatedByEmailAddress,
                    UpdatedByName = x.UpdatedByName,
                })),
            })
            .ToList();
    }

    /// <summary>A new inactive copy of the questionnaire, named "(COPY)", with copies of all its live questions.</summary>
    public async Task<Guid> CloneQuestionnaireAsync(Guid questionnaireId, int userAccountId, CancellationToken cancellationToken)
    {
        // SingleAsync throws when no questionnaire has this id; the source is only read, so it
        // need not be tracked.
        var source = await Set.Include(q => q.QuestionnaireQuestions).SingleAsync(q => q.QuestionnaireId == questionnaireId, cancellationToken);
        // One timestamp for the copy and every copied question, so all new rows carry the same
        // created and updated time.
        var now = timeProvider.GetUtcNow().UtcDateTime;
        // The copies' foreign keys are not set by hand: EF fills each question's QuestionnaireId
        // from the navigation when the graph is added. Example name: "Spring Audit" becomes
        // "Spring Audit (COPY)".
        var clone = new Questionnaire
        {
            QuestionnaireId = Guid.NewGuid(),
            QuestionnaireName = source.QuestionnaireName + " (COPY)",
            QuestionnaireTypeId = source.QuestionnaireTypeId,
            Level = source.Level,
            BusinessUnitId = source.BusinessUnitId,
            RoleId = source.RoleId,
            QuestionnaireStatusId = QuestionnaireStatuses.Inactive.Value,
            CreatedDateUtc = now,
            CreatedByUserAccountId = userAccountId,
            UpdatedDateUtc = now,
            UpdatedByUserAccountId = userAccountId,
            QuestionnaireQuestions = source.QuestionnaireQuestions.Select(q => new QuestionnaireQuestion
            {
                QuestionnaireQuestionId = Guid.NewGuid(),
                QuestionCategory = q.QuestionCategory,
                QuestionGroup = q.QuestionGroup,
                QuestionDescription = q.QuestionDescription,
                EffectiveDate = q.EffectiveDate,
                EndDate = q.EndDate,
                IsRequired = q.IsRequired,
                IsPhotoRequired = q.IsPhotoRequired,
                NumberOfPhotos = q.NumberOfPhotos,
                Photo1Instructions = q.Photo1Instructions,
                Photo2Instructions = q.Photo2Instructions,
                Photo3Instructions = q.Photo3Instructions,
                Photo4Instructions = q.Photo4Instructions,
                FulfillmentTypeId = q.FulfillmentTypeId,
                QuestionStatusId = q.QuestionStatusId,
                SortOrder = q.SortOrder,
                CreatedDateUtc = now,
                CreatedByUserAccountId = userAccountId,
                UpdatedDateUtc = now,
                UpdatedByUserAccountId = userAccountId,
            }).ToList(),
        };
        // Adding the root marks the questionnaire and all its new questions as Added, so the
        // single save inserts them together.
        Set.Add(clone);
        await Context.SaveChangesAsync(cancellationToken);
        return clone.QuestionnaireId;
    }

    /// <summary>
    /// Matches on exact equality with fromCategory; when no question matches, nothing is changed
    /// and the save has nothing to write.
    /// </summary>
    public Task RenameQuestionnaireQuestionCategoryAsync(Guid questionnaireId, string fromCategory, string toCategory, int userAccountId, CancellationToken cancellationToken) =>
        UpdateQuestionsAsync(questionnaireId, q => q.QuestionCategory == fromCategory, q => q.QuestionCategory = toCategory, userAccountId, cancellationToken);

    /// <summary>
    /// Same as the category rename, but for QuestionGroup.
    /// </summary>
    public Task RenameQuestionnaireQuestionGroupAsync(Guid questionnaireId, string fromGroup, string toGroup, int userAccountId, CancellationToken cancellationToken) =>
        UpdateQuestionsAsync(questionnaireId, q => q.QuestionGroup == fromGroup, q => q.QuestionGroup = toGroup, userAccountId, cancellationToken);

    // Changes the questionnaire's live questions that match, one row at a time (so the history triggers keep each old version).
    private async Task UpdateQuestionsAsync(Guid questionnaireId, System.Linq.Expressions.Expression<Func<QuestionnaireQuestion, bool>> match,
        Action<QuestionnaireQuestion> change, int userAccountId, CancellationToken cancellationToken)
    {
        // AsTracking is needed because the context does not track by default; without it the edits
        // below would never reach SaveChangesAsync. The match expression is translated, so the
        // filter runs in the database.
        var questions = await Context.QuestionnaireQuestions.AsTracking()
            .Where(q => q.QuestionnaireId == questionnaireId)
            .Where(match)
            .ToListAsync(cancellationToken);
        foreach (var question in questions)
        {
            change(question);
            // The time is read per row, so rows saved in one call can differ slightly in
            // UpdatedDateUtc.
            question.UpdatedDateUtc = timeProvider.GetUtcNow().UtcDateTime;
            question.UpdatedByUserAccountId = userAccountId;
        }

        // One save sends every edited row; if it fails, the entities stay modified in this
        // context.
        await Context.SaveChangesAsync(cancellationToken);
    }
}
