/*
 * Maps questionnaire and question routes under one authorized api/questionnaires group onto
 * MediatR requests. Reads take only ids from the path. Every change (add, update, clone, rename,
 * sort, delete) also passes the caller's user account id from the claims into its command.
 * Histories bind a search query from the body, then copy the path ids over it. The two CSV
 * downloads are the exceptions to the SendApiAsync pattern. They await sender.Send directly and
 * wrap the returned bytes in Results.File with a fixed content type and file name. Question routes
 * nest under the questionnaire id, so each question command receives both ids.
 */
using System.Security.Claims;
using Lorneren.DealerEval.Application.Common.Extensions;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestionQuestions.Queries;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Commands;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Queries;
using Lorneren.DealerEval.Application.Features.Questionnaires.Commands;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

/// <summary>
/// Questionnaires and their questions: the corporate client's IQuestionnaireService and IQuestionnaireQuestionService,
/// and the dealer app's questionnaire sync down. Ids are constrained to Guids so that "download", "sync" and "sort" are not taken for one.
/// </summary>
public static class QuestionnaireEndpoints
{
    public static void MapQuestionnaireEndpoints(this IEndpointRouteBuilder app)
    {
        var questionnaires = app.MapGroup("api/questionnaires").RequireAuthorization();

        // GET and POST on the group root share the same empty path and are told apart only by
        // verb: this one lists, the POST below adds.
        questionnaires.MapGet("", (ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetQuestionnaires.Query(), cancellationToken));

        // Raw bytes: the client reads this with GetByteArrayAsync.
        questionnaires.MapGet("download", async (ISender sender, CancellationToken cancellationToken) =>
            Results.File(await sender.Send(new DownloadQuestionnaireList.Query(), cancellationToken), "text/csv", "questionnaires.csv"));

        questionnaires.MapPost("search", (SearchQuestionnaires.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        // The new questionnaire's details come from the body, and its author comes from the
        // claims.
        questionnaires.MapPost("", (AddQuestionnaireRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new AddQuestionnaire.Command(request, user.GetUserAccountId()), cancellationToken));

        questionnaires.MapGet("{id:guid}", (Guid id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetQuestionnaire.Query(id), cancellationToken));

        questionnaires.MapGet("{id:guid}/summary", (Guid id, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetQuestionnaireSummary.Query(id), cancellationToken));

        // The record copy replaces any QuestionnaireId in the posted search with the path's id.
        questionnaires.MapPost("{id:guid}/history", (Guid id, SearchQuestionnaireHistory.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query with { QuestionnaireId = id }, cancellationToken));

        // Update and rename are separate PUTs with different request models. Rename takes only the
        // path id and its own small body.
        questionnaires.MapPut("{id:guid}", (Guid id, UpdateQuestionnaireRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UpdateQuestionnaire.Command(id, request, user.GetUserAccountId()), cancellationToken));

        // Clone has no body: the source is the path id and the acting user comes from the claims.
        questionnaires.MapPost("{id:guid}/clone", (Guid id, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new CloneQuestionnaire.Command(id, user.GetUserAccountId()), cancellationToken));

        questionnaires.MapPut("{id:guid}/rename", (Guid id, RenameQuestionnaireRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new RenameQuestionnaire.Command(id, request, user.GetUserAccountId()), cancellationToken));

        // The deleting user is passed along with the id, just like the other changes.
        questionnaires.MapDelete("{id:guid}", (Guid id, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new DeleteQuestionnaire.Command(id, user.GetUserAccountId()), cancellationToken));

        // Raw bytes: the client reads this with GetByteArrayAsync.
        questionnaires.MapGet("{id:guid}/download", async (Guid id, ISender sender, CancellationToken cancellationToken) =>
            Results.File(await sender.Send(new DownloadQuestionnaireQuestionList.Query(id), cancellationToken), "text/csv", "questions.csv"));

        // Questions
        questionnaires.MapPost("{id:guid}/questions", (Guid id, QuestionModel question, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new AddQuestion.Command(id, question, user.GetUserAccountId()), cancellationToken));

        // The body is a bare JSON array of question Guids, passed on unchanged. Its order is
        // exactly what the command receives.
        questionnaires.MapPut("{id:guid}/questions/sort", (Guid id, IList<Guid> questions, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UpdateQuestionSort.Command(id, questions, user.GetUserAccountId()), cancellationToken));

        // Category and group renames take only the questionnaire id and act within that
        // questionnaire. No question id appears in the path.
        questionnaires.MapPut("{id:guid}/questions/category/rename", (Guid id, RenameQuestionCategoryRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new RenameQuestionCategory.Command(id, request, user.GetUserAccountId()), cancellationToken));

        questionnaires.MapPut("{id:guid}/questions/group/rename", (Guid id, RenameQuestionGroupRequest request, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new RenameQuestionGroup.Command(id, request, user.GetUserAccountId()), cancellationToken));

        // Both Guids come from the path, and a segment that doesn't parse as a Guid doesn't match.
        questionnaires.MapGet("{id:guid}/questions/{questionId:guid}/summary", (Guid id, Guid questionId, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetQuestionnaireQuestionSummary.Query(id, questionId), cancellationToken));

        // The copy sets both ids from the path, overriding any in the body. For example, a body
        // naming another question still searches the path's question.
        questionnaires.MapPost("{id:guid}/questions/{questionId:guid}/history", (Guid id, Guid questionId, SearchQuestionnaireQuestionHistory.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query with { QuestionnaireId = id, QuestionnaireQuestionId = questionId }, cancellationToken));

        questionnaires.MapPost("{id:guid}/questions/{questionId:guid}/clone", (Guid id, Guid questionId, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new CloneQuestion.Command(id, questionId, user.GetUserAccountId()), cancellationToken));

        // Update receives the parent id, the question id and the new model separately. The body is
        // not trusted for either id.
        questionnaires.MapPut("{id:guid}/questions/{questionId:guid}", (Guid id, Guid questionId, QuestionModel question, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new UpdateQuestion.Command(id, questionId, question, user.GetUserAccountId()), cancellationToken));

        // Delete removes a question by the pair of ids, recording the acting user.
        questionnaires.MapDelete("{id:guid}/questions/{questionId:guid}", (Guid id, Guid questionId, ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new DeleteQuestion.Command(id, questionId, user.GetUserAccountId()), cancellationToken));

        // The dealer app's sync down.
        questionnaires.MapGet("sync/down", (ClaimsPrincipal user, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(new GetQuestionnairesForSync.Query(user.GetAuth0Id()), cancellationToken));
    }
}
