/*
 * Client for questionnaire-level operations: listing, detail, summary, file download, search,
 * history, and add, update, clone, rename and delete. Reads use the client's GetAsync, SearchAsync
 * and GetByteArrayAsync calls with literal paths or routes from ApiRoutes. Writes send JSON and
 * return the deserialized ApiResult without a status check. An error status with an envelope body
 * therefore comes back as a result and does not throw.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Questionnaires.Models;
using SearchQuestionnaireHistory = Lorneren.DealerEval.Application.Features.Questionnaires.Queries.SearchQuestionnaireHistory;
using static Lorneren.DealerEval.Application.Features.Questionnaires.Queries.SearchQuestionnaires;
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class QuestionnaireService(HttpClient client)
    : IQuestionnaireService
{
    private readonly HttpClient _client = client;

    public async Task<ApiResult<IList<QuestionnaireList>>> GetQuestionnairesAsync()
    {
        return await _client.GetAsync<ApiResult<IList<QuestionnaireList>>>("api/questionnaires");
    }

    public async Task<ApiResult<QuestionnaireModel>> GetQuestionnaireAsync(Guid id)
    {
        return await _client.GetAsync<ApiResult<QuestionnaireModel>>(ApiRoutes.Questionnaires.Detail(id));
    }

    public async Task<ApiResult<QuestionnaireSummaryResponse>> GetSummaryAsync(Guid id)
    {
        return await _client.GetAsync<ApiResult<QuestionnaireSummaryResponse>>(ApiRoutes.Questionnaires.Summary(id));
    }

    public async Task<byte[]> DownloadAsync()
    {
        // Download is used here as a property rather than a method, so this route takes no id.
        // GetByteArrayAsync returns the raw body and throws on a non-success status.
        return await _client.GetByteArrayAsync(ApiRoutes.Questionnaires.Download);
    }

    public async Task<PagedResult<QuestionnaireList>> SearchAsync(Query request)
    {
        return await _client.SearchAsync<QuestionnaireList, Query>(ApiRoutes.Questionnaires.Search, request);
    }

    public async Task<PagedResult<QuestionnaireHistoryList>> SearchHistoryAsync(Guid questionnaireId, SearchQuestionnaireHistory.Query request)
    {
        // History is built from the questionnaire id and filtered by the posted
        // SearchQuestionnaireHistory query.
        return await _client.SearchAsync<QuestionnaireHistoryList, SearchQuestionnaireHistory.Query>(ApiRoutes.Questionnaires.History(questionnaireId), request);
    }

    public async Task<ApiResult<AddQuestionnaireResponse>> AddQuestionnaireAsync(AddQuestionnaireRequest request)
    {
        // This uses the same literal path as GetQuestionnairesAsync, but with POST instead of GET,
        // so only the verb tells the two calls apart.
        var response = await _client.PostAsJsonAsync("api/questionnaires", request);

        return await response.Content.ReadFromJsonAsync<ApiResult<AddQuestionnaireResponse>>();
    }

    public async Task<ApiResult<UpdateQuestionnaireResponse>> UpdateQuestionnaireAsync(Guid questionnaireId, UpdateQuestionnaireRequest request)
    {
        var response = await _client.PutAsJsonAsync(ApiRoutes.Questionnaires.Update(questionnaireId), request);

        return await response.Content.ReadFromJsonAsync<ApiResult<UpdateQuestionnaireResponse>>();
    }

    public async Task<ApiResult<Guid>> CloneQuestionnaireAsync(Guid questionnaireId)
    {
        // This is a body-less POST; the id in the route selects the questionnaire, and the reply
        // is read as ApiResult<Guid>.
        var response = await _client.PostAsync(ApiRoutes.Questionnaires.Clone(questionnaireId), null);

        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult<Guid>> RenameQuestionnaireAsync(Guid questionnaireId, string name)
    {
        // The bare name is wrapped in a RenameQuestionnaireRequest, so the body is a JSON object
        // holding a Name rather than a bare string.
        var response = (await _client.PutAsJsonAsync(ApiRoutes.Questionnaires.Rename(questionnaireId), new RenameQuestionnaireRequest() { Name = name })).Content;

        return await response.ReadFromJsonAsync<ApiResult<Guid>>();
    }

    public async Task<ApiResult> DeleteQuestionnaireAsync(Guid questionnaireId)
    {
        var response = await _client.DeleteAsync(ApiRoutes.Questionnaires.Delete(questionnaireId));

        // The reply is read as ApiResult<Guid> and handed back through the non-generic ApiResult
        // return type.
        return await response.Content.ReadFromJsonAsync<ApiResult<Guid>>();
    }
}
