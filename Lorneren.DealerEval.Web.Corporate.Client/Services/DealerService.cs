/*
 * Calls the server's dealer endpoints over HttpClient: fetch one dealer, search, CSV export, and
 * two uploads. Every call reads the response body as an ApiResult envelope. Search and export
 * check the status first and fall back to an empty page or empty byte array. The fetch and upload
 * calls skip the status check and hand the envelope, or its Data, back to the caller as read.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using static Lorneren.DealerEval.Application.Features.Dealers.Queries.SearchDealers;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class DealerService : IDealerService
{
    private readonly HttpClient _client;

    public DealerService(HttpClient client)
    {
        _client = client;
    }

    /// <summary>
    /// No status check happens here. The envelope is read from any response, and null comes back
    /// when the envelope or its Data is missing.
    /// </summary>
    public async Task<DealerViewModel?> GetAsync(int dealerId, CancellationToken cancellationToken)
    {
        var response = await _client.GetAsync(ApiRoutes.Dealers.Get(dealerId), cancellationToken);

        var result = await response.Content.ReadFromJsonAsync<ApiResult<DealerViewModel>>();

        return result?.Data;
    }

    /// <summary>
    /// Query is the nested type of SearchDealers, brought into scope by the using static directive.
    /// </summary>
    public async Task<PagedResult<DealerViewModel>> SearchAsync(Query request)
    {
        var response = await _client.PostAsJsonAsync("api/dealers/search", request);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<DealerViewModel>>>();

        return result?.Data ?? new PagedResult<DealerViewModel>();
    }

    public async Task<byte[]> GetCsvExportAsync(CancellationToken cancellationToken)
    {
        var response = await _client.GetAsync("api/dealers/export/csv", cancellationToken);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>(cancellationToken: cancellationToken);

        return result?.Data ?? Array.Empty<byte>();
    }

    /// <summary>
    /// The caller builds the multipart body. The server's ApiResult is returned unchanged, so its
    /// success or error fields reach the caller directly.
    /// </summary>
    public async Task<ApiResult> UploadDealersAsync(MultipartFormDataContent content)
    {
        var response = await _client.PostAsync(ApiRoutes.Dealers.Upload, content);

        return await response.Content.ReadFromJsonAsync<ApiResult>();
    }

    /// <summary>
    /// The image list is serialized as a JSON array rather than multipart content.
    /// </summary>
    public async Task<ApiResult> UploadDealerImagesAsync(IList<DealerImageUploadRequest> dealerImages, CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync(ApiRoutes.Dealers.ImagesUpload, dealerImages, cancellationToken);

        return await response.Content.ReadFromJsonAsync<ApiResult>();
    }
}
