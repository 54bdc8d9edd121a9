/*
 * Client for the evaluation API, covering search, delete, CSV and PDF exports, the overview,
 * answer history, override requests and the two sync calls. Each method sends one HTTP request on
 * the injected HttpClient and deserializes an ApiResult envelope. Search, delete, export, overview
 * and sync-down call EnsureSuccessStatusCode, and the byte-array and page results fall back to
 * empty values. History, override and upload return the envelope as read even for an error status,
 * so their callers must inspect the result themselves.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using GetEvaluationsCsv = Lorneren.DealerEval.Application.Features.Evaluations.Queries.GetEvaluationsCsv;
using SearchEvaluationHistory = Lorneren.DealerEval.Application.Features.Evaluations.Queries.SearchEvaluationHistory;
using static Lorneren.DealerEval.Application.Features.Evaluations.Queries.SearchEvaluations;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using Lorneren.DealerEval.Domain.Data.Dealer.Entities;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class EvaluationService(HttpClient httpClient) : IEvaluationService
{
    private readonly HttpClient _httpClient = httpClient;

    public async Task<PagedResult<EvaluationViewModel>> SearchAsync(Query request, CancellationToken cancellationToken)
    {
        var response = await _httpClient.PostAsJsonAsync("api/evaluations/search", request, cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<EvaluationViewModel>>>(cancellationToken);

        // new() is target-typed to PagedResult<EvaluationViewModel>, giving an empty page when the
        // body or Data is null.
        return result?.Data ?? new();
    }

    public async Task DeleteEvaluationAsync(Guid evaluationId, CancellationToken cancellationToken)
    {
        // Only success matters here, so no body is read; a failure surfaces as
        // HttpRequestException.
        var response = await _httpClient.DeleteAsync(ApiRoutes.Evaluations.Delete(evaluationId), cancellationToken);

        response.EnsureSuccessStatusCode();
    }

    public async Task<byte[]> GetCsvExportAsync(GetEvaluationsCsv.Query request, CancellationToken cancellationToken)
    {
        var response = await _httpClient.PostAsJsonAsync(
            "api/evaluations/export/csv", 
            request, 
            cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>(cancellationToken);

        return result?.Data ?? [];
    }

    public async Task<ApiResult<EvaluationOverviewViewModel>> GetOverviewAsync(
        Guid evaluationId,
        CancellationToken cancellationToken)
    {
        var response = await _httpClient.GetAsync(
            ApiRoutes.Evaluations.Overview(evaluationId),
            cancellationToken);

        response.EnsureSuccessStatusCode();

        // Returns the whole envelope rather than its Data. It can be null if the body is JSON
        // null, and no cancellation token is passed to the read.
        return await response.Content.ReadFromJsonAsync<ApiResult<EvaluationOverviewViewModel>>();
    }

    /// <summary>
    /// Overload of the query-based CSV export above: this one selects a single evaluation's
    /// overview by id and uses a GET with no body.
    /// </summary>
    public async Task<byte[]> GetCsvExportAsync(
        Guid evaluationId,
        CancellationToken cancellationToken)
    {
        var response = await _httpClient.GetAsync(
            ApiRoutes.Evaluations.OverviewCsvExport(evaluationId),
            cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>(cancellationToken);

        return result?.Data ?? [];
    }

    public async Task<byte[]> GetPdfExportAsync(
        Guid evaluationId,
        CancellationToken cancellationToken)
    {
        var response = await _httpClient.GetAsync(
            ApiRoutes.Evaluations.OverviewPdfExport(evaluationId),
            cancellationToken);

        response.EnsureSuccessStatusCode();

        // The PDF arrives Base64-encoded inside the JSON envelope, like the CSV exports, and is
        // decoded to raw bytes.
        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>(cancellationToken);

        return result?.Data ?? [];
    }

    public async Task<ApiResult<PagedResult<EvaluationAnswerHistoryListViewModel>>> SearchHistoryAsync(
        SearchEvaluationHistory.Query request,
        CancellationToken cancellationToken)
    {
        // The route takes the evaluation id from the query itself, so the URL and the posted body
        // always name the same evaluation.
        var url = ApiRoutes.Evaluations.History(request.EvaluationId);

        var response = await _httpClient.PostAsJsonAsync(
            url,
            request,
            cancellationToken);

        // There is no status check; whatever envelope the server sends, error or not, is handed
        // back to the caller.
        return await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<EvaluationAnswerHistoryListViewModel>>>(cancellationToken);
    }

    public async Task<ApiResult> AddOverrideRequestAsync(
        Guid evaluationId,
        OverrideRequestModel request,
        CancellationToken cancellationToken)
    {
        var response = await _httpClient.PostAsJsonAsync(
            ApiRoutes.Evaluations.Override(evaluationId),
            request,
            cancellationToken);

        return await response.Content.ReadFromJsonAsync<ApiResult>(cancellationToken);
    }

    public async Task<ApiResult<IList<EvaluationForSyncResponse>>> GetEvaluationsAsync(EvaluationSyncRequest request)
    {
        // This method takes no cancellation token, so the caller cannot cancel this request.
        var response = await _httpClient.PostAsJsonAsync("api/evaluations/sync/down", request);

        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<ApiResult<IList<EvaluationForSyncResponse>>>();
    }

    public async Task<ApiResult> UploadEvaluationsAsync(
        IList<Evaluation> evaluations,
        CancellationToken cancellationToken)
    {
        // The domain Evaluation entities are serialized directly as the JSON array body; no
        // separate request model is built.
        var response = await _httpClient.PostAsJsonAsync(
            "api/evaluations/sync/up",
            evaluations,
            cancellationToken);

        return await response.Content.ReadFromJsonAsync<ApiResult>(cancellationToken);
    }
}
