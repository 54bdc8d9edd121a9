/*
 * Wraps the DSM endpoints of the web API for the corporate client. Each method sends one request
 * through the injected HttpClient and throws if the status is not a success. It then unwraps the
 * Data field of the ApiResult envelope in the JSON body. A missing or null payload becomes an
 * empty page or an empty byte array, so callers always get a value and never null.
 */
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using static Lorneren.DealerEval.Application.Features.DSMs.Queries.SearchDSMs;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using GetDSMDealersCsv = Lorneren.DealerEval.Application.Features.DSMs.Queries.GetDSMDealersCsv;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class DSMService(HttpClient client)
    : IDSMService
{
    private readonly HttpClient _client = client;

    public async Task<PagedResult<DSMViewModel>> SearchDSMsAsync(
        Query request,
        CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync(
            "api/dsms/search",
            request,
            cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<DSMViewModel>>>();

        // A JSON null body and an envelope whose Data is null both give an empty PagedResult
        // instead of null.
        return result?.Data ?? new PagedResult<DSMViewModel>();
    }

    public async Task<byte[]> GetDSMCsvExportAsync(
        CancellationToken cancellationToken)
    {
        var response = await _client.GetAsync(
            "api/dsms/export/csv",
            cancellationToken);
        
        response.EnsureSuccessStatusCode();
        
        // System.Text.Json writes a byte[] as a Base64 string, so the CSV arrives encoded inside
        // the JSON envelope and is decoded back to raw bytes here.
        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>();
        
        return result?.Data ?? [];
    }
    
    /// <summary>
    /// Unlike the plain DSM export, this one sends its GetDSMDealersCsv query as a JSON POST body
    /// rather than making a body-less GET.
    /// </summary>
    public async Task<byte[]> GetDSMDealerCsvExportAsync(
        GetDSMDealersCsv.Query request,
        CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync(
            "api/dsms/dealers/export/csv",
            request,
            cancellationToken);

        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>();

        return result?.Data ?? [];
    }

}
