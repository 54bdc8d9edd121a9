/*
 * Declares the client's DSM operations: a paged search driven by a SearchDSMs query, a CSV export
 * that takes no filter, and a dealer CSV export shaped by a query. Both exports return raw bytes.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Queries;
using Lorneren.DealerEval.Application.Features.DSMs.Queries;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IDSMService
{
    Task<PagedResult<DSMViewModel>> SearchDSMsAsync(SearchDSMs.Query request, CancellationToken cancellationToken);
    Task<byte[]> GetDSMCsvExportAsync(CancellationToken cancellationToken);
    Task<byte[]> GetDSMDealerCsvExportAsync(GetDSMDealersCsv.Query request, CancellationToken cancellationToken);
}
