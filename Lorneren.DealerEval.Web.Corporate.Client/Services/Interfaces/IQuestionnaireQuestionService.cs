/*
 * Declares operations on the questions inside one questionnaire. Every method takes the
 * questionnaire id, and the calls on a single question also take that question's id. Add and clone
 * return a Guid inside an ApiResult, download returns raw bytes, and history search is paged. No
 * method here takes a cancellation token.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestionQuestions.Queries;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IQuestionnaireQuestionService
{
    Task<ApiResult<QuestionnaireQuestionSummaryResponse>> GetSummaryAsync(Guid questionnaireId, Guid questionnaireQuestionId);
    Task<PagedResult<QuestionnaireQuestionHistoryList>> SearchHistoryAsync(Guid questionnaireId, Guid questionnaireQuestionId, SearchQuestionnaireQuestionHistory.Query request);
    Task<byte[]> DownloadAsync(Guid questionnaireId);
    Task<ApiResult<Guid>> AddQuestionAsync(Guid questionnaireId, QuestionModel question);
    /// <summary>
    /// Category and group renames carry only the questionnaire id and a request body, because they
    /// are not tied to one question.
    /// </summary>
    Task<ApiResult> RenameQuestionCategoryAsync(Guid questionnaireId, RenameQuestionCategoryRequest request);
    Task<ApiResult> RenameQuestionGroupAsync(Guid questionnaireId, RenameQuestionGroupRequest request);
    Task<ApiResult<Guid>> CloneQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId);
    Task<ApiResult> UpdateQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId, QuestionModel question);
    /// <summary>
    /// The ids come as a list with no separate positions, so the order of the list is the only sort
    /// information passed.
    /// </summary>
    Task<ApiResult> UpdateQuestionSortAsync(Guid questionnaireId, IList<Guid> questions);
    Task<ApiResult> DeleteQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId);

}
