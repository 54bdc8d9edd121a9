/*
 * Sends one answer's updated state with a PUT to a route built from the evaluation id and the
 * answer's own id, and returns the API's ApiResult reply.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Evaluations.Models;
using Lorneren.DealerEval.Web.Shared.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class EvaluationAnswerService(HttpClient httpClient) : IEvaluationAnswerService
{
    private readonly HttpClient _httpClient = httpClient;

    public async Task<ApiResult> UpdateAnswerStatusAsync(Guid evaluationId, EvaluationAnswerViewModel answer, CancellationToken cancellationToken)
    {
        var url = ApiRoutes.EvaluationAnswers.Update(evaluationId, answer.EvaluationAnswerId);

        // No status check is made, so the body is read whatever the status code is. An empty or
        // non-JSON body makes ReadFromJsonAsync throw, and a JSON null body yields null.
        var response = await _httpClient.PutAsJsonAsync(url, answer, cancellationToken);

        return await response.Content.ReadFromJsonAsync<ApiResult>(cancellationToken);
    }
}
