/*
 * Fetches every zone from the API as a list. The cancellation token covers both the request and
 * the JSON read.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class ZonesService(HttpClient client) : IZonesService
{
    private readonly HttpClient _client = client;

    public async Task<List<ZoneViewModel>> GetAllZonesAsync(CancellationToken cancellationToken)
    {
        var response = await _client.GetAsync("api/zones", cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<List<ZoneViewModel>>>(cancellationToken);

        // A missing body or null Data yields an empty list. A non-success status has already
        // thrown at EnsureSuccessStatusCode.
        return result?.Data ?? [];
    }
}
