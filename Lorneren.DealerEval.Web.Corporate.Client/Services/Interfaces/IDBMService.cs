/*
 * Declares the client's DBM operations: a paged search driven by a SearchDBMs query, a CSV export
 * that takes no filter, and a dealer CSV export shaped by a query. Both exports return raw bytes.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DBMs.Models;
using Lorneren.DealerEval.Application.Features.DBMs.Queries;
using Lorneren.DealerEval.Application.Features.DBMs.Queries;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IDBMService
{
    Task<PagedResult<DBMViewModel>> SearchDBMsAsync(SearchDBMs.Query request, CancellationToken cancellationToken);
    Task<byte[]> GetDBMCsvExportAsync(CancellationToken cancellationToken);
    Task<byte[]> GetDBMDealerCsvExportAsync(GetDBMDealersCsv.Query request, CancellationToken cancellationToken);
}
