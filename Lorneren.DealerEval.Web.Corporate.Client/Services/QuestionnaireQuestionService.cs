/*
 * Manages the questions inside one questionnaire through the web API. Every route comes from
 * ApiRoutes, built from the questionnaire id plus the question id when one question is addressed.
 * Reads go through the GetAsync, SearchAsync and GetByteArrayAsync calls on the client. Writes
 * send JSON with POST or PUT, or a body-less POST for cloning, and return the deserialized
 * ApiResult without checking the status code. None of the methods take a cancellation token.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using static Lorneren.DealerEval.Application.Features.QuestionnaireQuestionQuestions.Queries.SearchQuestionnaireQuestionHistory;
using Lorneren.DealerEval.Application.Features.QuestionnaireQuestions.Models;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class QuestionnaireQuestionService(HttpClient client)
    : IQuestionnaireQuestionService
{
    private readonly HttpClient _client = client;

    public async Task<ApiResult<QuestionnaireQuestionSummaryResponse>> GetSummaryAsync(Guid questionnaireId, Guid questionnaireQuestionId)
    {
        var url = ApiRoutes.QuestionnaireQuestions.Summary(questionnaireId, questionnaireQuestionId);

        return await _client.GetAsync<ApiResult<QuestionnaireQuestionSummaryResponse>>(url);
    }

    public async Task<PagedResult<QuestionnaireQuestionHistoryList>> SearchHistoryAsync(Guid questionnaireId, Guid questionnaireQuestionId, Query request)
    {
        var url = ApiRoutes.QuestionnaireQuestions.History(questionnaireId, questionnaireQuestionId);

        // The Query type here is the question-history query imported by the static using, and it
        // is passed on as the search request.
        return await _client.SearchAsync<QuestionnaireQuestionHistoryList, Query>(url, request);
    }

    public async Task<byte[]> DownloadAsync(Guid questionnaireId)
    {
        // GetByteArrayAsync returns the raw response body rather than a JSON envelope, and throws
        // HttpRequestException on a non-success status.
        return await _client.GetByteArrayAsync(ApiRoutes.QuestionnaireQuestions.Download(questionnaireId));
    }

    public async Task<ApiResult<Guid>> AddQuestionAsync(Guid questionnaireId, QuestionModel question)
    {
        // The reply is read even on an error status; a body that is empty or not JSON makes
        // ReadFromJsonAsync throw.
        var response = await _client.PostAsJsonAsync(ApiRoutes.QuestionnaireQuestions.Add(questionnaireId), question);

        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult> RenameQuestionCategoryAsync(Guid questionnaireId, RenameQuestionCategoryRequest request)
    {
        var response = await _client.PutAsJsonAsync(ApiRoutes.QuestionnaireQuestions.RenameCategory(questionnaireId), request);

        // The reply is read as ApiResult<Guid> but returned through the non-generic ApiResult
        // return type, so callers see it only as a plain ApiResult.
        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult> RenameQuestionGroupAsync(Guid questionnaireId, RenameQuestionGroupRequest request)
    {
        var response = await _client.PutAsJsonAsync(ApiRoutes.QuestionnaireQuestions.RenameGroup(questionnaireId), request);

        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult<Guid>> CloneQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId)
    {
        // Null content sends a POST with no body; the two ids in the route alone say which
        // question is cloned.
        var response = await _client.PostAsync(ApiRoutes.QuestionnaireQuestions.Clone(questionnaireId, questionnaireQuestionId), null);

        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult> UpdateQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId, QuestionModel question)
    {
        var response = await _client.PutAsJsonAsync(ApiRoutes.QuestionnaireQuestions.Update(questionnaireId, questionnaireQuestionId), question);

        return await response.Content.ReadFromJsonAsync<ApiResult>();
    }

    public async Task<ApiResult> UpdateQuestionSortAsync(Guid questionnaireId, IList<Guid> questions)
    {
        // The question ids are sent as a JSON array in list order.
        var response = await _client.PutAsJsonAsync(ApiRoutes.QuestionnaireQuestions.UpdateSort(questionnaireId), questions);

        return await response.Content.ReadFromJsonAsync<ApiResult>();
    }

    public async Task<ApiResult> DeleteQuestionAsync(Guid questionnaireId, Guid questionnaireQuestionId)
    {
        // DELETE carries no body; the reply is read as ApiResult<Guid> and returned as a plain
        // ApiResult, as in the rename calls.
        var response = await _client.DeleteAsync(ApiRoutes.QuestionnaireQuestions.Delete(questionnaireId, questionnaireQuestionId));

        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }
}
