/*
 * Blob storage contract keyed by a container name and a url path: resolve a blob's Uri, read its
 * bytes, upload bytes or delete.
 */
using Lorneren.DealerEval.Application.Services.Models;

namespace Lorneren.DealerEval.Application.Services.Interfaces;

public interface IBlobStorageService
{
    Task<Uri> GetBlobUriAsync(string container, string url, string fileName,
                              CancellationToken cancellationToken = default);

    Task<byte[]> GetBlobContentsAsync(string container, string url,
                                      CancellationToken cancellationToken = default);

    /// <summary>
    /// Headers and metadata are optional and default to null; the call returns a Uri.
    /// </summary>
    Task<Uri> UploadBlobAsync(string container, string url, byte[] contents,
                              BlobHeaders? headers = null,
                              Dictionary<string, string>? metadata = null,
                              CancellationToken cancellationToken = default);

    Task DeleteBlobAsync(string container, string url, CancellationToken cancellationToken = default);
}
