/*
 * Wraps the server's DBM endpoints in HttpClient calls. The search posts its query as JSON and
 * returns one page of view models, while the two CSV exports return file bytes. Each method throws
 * on a non-success status through EnsureSuccessStatusCode. It then reads the body as an ApiResult
 * envelope and unwraps its Data, returning an empty page or empty byte array when the envelope or
 * its Data is null.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;
using SearchDBMsQuery = Lorneren.DealerEval.Application.Features.DBMs.Queries.SearchDBMs.Query;
using GetDBMDealersCsvQuery = Lorneren.DealerEval.Application.Features.DBMs.Queries.GetDBMDealersCsv.Query;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class DBMService : IDBMService
{
    private readonly HttpClient _client;

    public DBMService(HttpClient client)
    {
        _client = client;
    }

    public async Task<PagedResult<DBMViewModel>> SearchDBMsAsync(SearchDBMsQuery request, CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync("api/dbms/search", request, cancellationToken);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<DBMViewModel>>>();

        return result?.Data ?? new PagedResult<DBMViewModel>();
    }

    public async Task<byte[]> GetDBMCsvExportAsync(CancellationToken cancellationToken)
    {
        var response = await _client.GetAsync("api/dbms/export/csv", cancellationToken);
        response.EnsureSuccessStatusCode();

        // The CSV bytes travel inside the JSON envelope, so System.Text.Json decodes them from a
        // base64 string rather than reading a raw file body.
        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>();

        return result?.Data ?? Array.Empty<byte>();
    }

    public async Task<byte[]> GetDBMDealerCsvExportAsync(GetDBMDealersCsvQuery request, CancellationToken cancellationToken)
    {
        // Unlike the GET export above, this export needs a query, so it is sent as a POST body.
        var response = await _client.PostAsJsonAsync("api/dbms/dealers/export/csv", request, cancellationToken);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>();

        return result?.Data ?? Array.Empty<byte>();
    }
}
