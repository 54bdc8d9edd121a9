/*
 * Declares dealer operations: fetching one dealer by integer id, a paged search, a CSV export as
 * bytes, and uploads of a dealer file and of dealer images, which report back through ApiResult.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Dealers.Models;
using Lorneren.DealerEval.Application.Features.Dealers.Queries;
using System.Collections.Generic;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IDealerService
{
    Task<DealerViewModel> GetAsync(int dealerId, CancellationToken cancellationToken);
    Task<PagedResult<DealerViewModel>> SearchAsync(SearchDealers.Query request);
    Task<byte[]> GetCsvExportAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Takes a multipart body that is already built, so the caller assembles the form fields and
    /// file parts.
    /// </summary>
    Task<ApiResult> UploadDealersAsync(MultipartFormDataContent content);
    Task<ApiResult> UploadDealerImagesAsync(IList<DealerImageUploadRequest> dealerImages, CancellationToken cancellationToken);
}
