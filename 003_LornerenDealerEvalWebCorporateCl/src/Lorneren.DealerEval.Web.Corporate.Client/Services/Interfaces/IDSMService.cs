using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.DSMs.Models;
using Lorneren.DealerEval.Application.Features.DSMs.Queries.SearchDSMs;
using Lorneren.DealerEval.Application.Features.DSMs.Queries.GetDSMDealersCsv;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IDSMService
{
    Task<PagedResult<DSMViewModel>> SearchDSMsAsync(SearchDSMs.Query request, CancellationToken cancellationToken);
    Task<byte[]> GetDSMCsvExportAsync(CancellationToken cancellationToken);
    Task<byte[]> GetDSMDealerCsvExportAsync(GetDSMDealersCsv.Query request, CancellationToken cancellationToken);
}
