/*
 * Declares report operations: a paged summary report, custom report metrics and a custom report
 * CSV export as bytes. The export's query type is named in full because it comes from the
 * Evaluations feature namespace, not from the Report namespaces imported here. Only that export
 * takes a cancellation token.
 */
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Application.Features.Report.Queries;
using Lorneren.DealerEval.Application.Features.Report.Queries;
using System.Threading;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;

public interface IReportService
{
    Task<PagedResult<EvaluationSummaryReportViewModel>> GenerateSummaryAsync(GenerateSummaryReport.Query request);
    Task<CustomReportMetricsViewModel> GetReportMetricsAsync(GetCustomReportMetrics.Query request);
    Task<byte[]> GetCustomReportCsvExportAsync(Application.Features.Evaluations.Queries.GetCustomReportCsv.Query request, CancellationToken cancellationToken);
}
