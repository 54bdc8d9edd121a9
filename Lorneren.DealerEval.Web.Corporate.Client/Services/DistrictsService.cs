/*
 * Posts a district search query as JSON and returns the list carried in the ApiResult envelope.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using static Lorneren.DealerEval.Application.Features.Districts.Queries.SearchDistricts;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class DistrictsService(HttpClient client)
    : IDistrictsService
{
    private readonly HttpClient _client = client;

    public async Task<List<DistrictViewModel>> SearchDistrictsAsync(
        Query query,
        CancellationToken cancellationToken)
    {
        // Call the API endpoint
        var response = await _client.PostAsJsonAsync(
            "api/districts/search",
            query,
            cancellationToken);

        // Throws HttpRequestException on any non-success status before parsing, so an error body
        // is never deserialized.
        response.EnsureSuccessStatusCode();

        // Parse response
        var result = await response.Content.ReadFromJsonAsync<ApiResult<List<DistrictViewModel>>>(
            cancellationToken);

        // A null body or null Data gives an empty list; the result is a plain list, not a
        // PagedResult.
        return result?.Data ?? [];
    }
}
