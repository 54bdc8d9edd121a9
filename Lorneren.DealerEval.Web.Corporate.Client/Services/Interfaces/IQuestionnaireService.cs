/*
 * Declares questionnaire-level operations: an unpaged list and a paged search, fetching one
 * questionnaire or its summary, paged history, a download, and add, update, clone, rename and
 * delete. Most results are wrapped in ApiResult. Download and both searches return their data
 * directly, and no method takes a cancellation token.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Queries;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Application.Features.Questionnaires.Queries;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IQuestionnaireService
{
    Task<ApiResult<IList<QuestionnaireList>>> GetQuestionnairesAsync();
    Task<ApiResult<QuestionnaireModel>> GetQuestionnaireAsync(Guid id);
    Task<ApiResult<QuestionnaireSummaryResponse>> GetSummaryAsync(Guid id);
    Task<byte[]> DownloadAsync();
    Task<PagedResult<QuestionnaireList>> SearchAsync(SearchQuestionnaires.Query request);
    Task<PagedResult<QuestionnaireHistoryList>> SearchHistoryAsync(Guid questionnaireId, SearchQuestionnaireHistory.Query request);
    Task<ApiResult<AddQuestionnaireResponse>> AddQuestionnaireAsync(AddQuestionnaireRequest request);
    Task<ApiResult<UpdateQuestionnaireResponse>> UpdateQuestionnaireAsync(Guid questionnaireId, UpdateQuestionnaireRequest request);
    Task<ApiResult<Guid>> CloneQuestionnaireAsync(Guid questionnaireId);
    /// <summary>
    /// Takes the new name as a bare string and returns a Guid inside an ApiResult.
    /// </summary>
    Task<ApiResult<Guid>> RenameQuestionnaireAsync(Guid questionnaireId, string name);
    Task<ApiResult> DeleteQuestionnaireAsync(Guid questionnaireId);
}
