using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using Lorneren.DealerEval.Application.Configuration;
using Lorneren.DealerEval.Application.Services.Interfaces;
using Lorneren.DealerEval.Application.Services.Models;
using Microsoft.Extensions.Options;

namespace Lorneren.DealerEval.Web.Corporate.Services;

/// <summary>
/// Blob storage on Azure.Storage.Blobs, at the account of the AzureBlobStorage connection string (Azurite here).
/// Containers are made when missing; the image containers allow anonymous reads of their blobs, since the
/// pages load the photos straight from their blob URLs.
/// </summary>
public class BlobStorageService(IOptions<AzureBlobStorageConfiguration> options) : IBlobStorageService
{
    private readonly AzureBlobStorageConfiguration _config = options.Value;
    private readonly BlobServiceClient _client = new(options.Value.ConnectionString);

    /// <summary>A read-only link to the blob for an hour that downloads it under the given file name.</summary>
    public Task<Uri> GetBlobUriAsync(string container, string url, string fileName, CancellationToken cancellationToken = default) =>
        Task.FromResult(_client.GetBlobContainerClient(container).GetBlobClient(url).GenerateSasUri(new BlobSasBuilder(
            BlobSasPermissions.Read, DateTimeOffset.UtcNow.AddHours(1)) { ContentDisposition = "attachment;filename=" + fileName }));

    public async Task<byte[]> GetBlobContentsAsync(string container, string url, CancellationToken cancellationToken = default) =>
        (await _client.GetBlobContainerClient(container).GetBlobClient(url).DownloadContentAsync(cancellationToken)).Value.Content.ToArray();

    public async Task<Uri> UploadBlobAsync(string container, string url, byte[] contents, BlobHeaders? headers = null,
        Dictionary<string, string>? metadata = null, CancellationToken cancellationToken = default)
    {
        var containerClient = _client.GetBlobContainerClient(container);
        var isImageContainer = container == _config.DealerImageUploadContainer || container == _config.EvaluationImageUploadContainer;
        await containerClient.CreateIfNotExistsAsync(isImageContainer ? PublicAccessType.Blob : PublicAccessType.None, cancellationToken: cancellationToken);

        var blob = containerClient.GetBlobClient(url);
        await blob.UploadAsync(new BinaryData(contents), new BlobUploadOptions
        {
            HttpHeaders = new BlobHttpHeaders { ContentType = headers?.ContentType, ContentDisposition = headers?.ContentDisposition },
            Metadata = metadata
        }, cancellationToken);

        return blob.Uri;
    }

    public Task DeleteBlobAsync(string container, string url, CancellationToken cancellationToken = default) =>
        _client.GetBlobContainerClient(container).GetBlobClient(url).DeleteIfExistsAsync(cancellationToken: cancellationToken);
}
