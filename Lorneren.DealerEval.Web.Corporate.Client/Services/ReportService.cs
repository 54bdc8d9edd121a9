/*
 * Typed HTTP client for the report endpoints. Each method posts its query as JSON, throws on a
 * non-success status, then unwraps the Data of the ApiResult envelope, falling back to an empty
 * value when the body or Data is null.
 */
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Application.Features.Report.Models;
using Lorneren.DealerEval.Application.Features.Report.Queries;
using Lorneren.DealerEval.Application.Features.Report.Queries;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using System.Net.Http.Json;

namespace Lorneren.DealerEval.Web.Corporate.Client.Services;

public class ReportService(HttpClient client) : IReportService
{
    private readonly HttpClient _client = client;

    /// <summary>
    /// Returns one page of evaluation summaries; paging details travel inside the posted query.
    /// </summary>
    public async Task<PagedResult<EvaluationSummaryReportViewModel>> GenerateSummaryAsync(Application.Features.Report.Queries.GenerateSummaryReport.Query request)
    {
        var response = await _client.PostAsJsonAsync("api/reports/summary", request);

        // Throws HttpRequestException before the body is read, so an error payload is never
        // deserialized as a report.
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<PagedResult<EvaluationSummaryReportViewModel>>>();

        // A null body or null Data gives an empty paged result rather than null, so callers need
        // no null check.
        return result?.Data ?? new PagedResult<EvaluationSummaryReportViewModel>();
    }

    public async Task<CustomReportMetricsViewModel> GetReportMetricsAsync(Application.Features.Report.Queries.GetCustomReportMetrics.Query request)
    {
        var response = await _client.PostAsJsonAsync("api/reports/custom/metrics", request);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<CustomReportMetricsViewModel>>();

        return result?.Data ?? new CustomReportMetricsViewModel();
    }

    /// <summary>
    /// The CSV file arrives as a byte array inside the JSON envelope, which System.Text.Json
    /// carries as base64 text. The token cancels both the request and the read.
    /// </summary>
    public async Task<byte[]> GetCustomReportCsvExportAsync(Application.Features.Evaluations.Queries.GetCustomReportCsv.Query request, CancellationToken cancellationToken)
    {
        var response = await _client.PostAsJsonAsync("api/reports/custom/export/csv", request, cancellationToken);
        response.EnsureSuccessStatusCode();

        var result = await response.Content.ReadFromJsonAsync<ApiResult<byte[]>>(cancellationToken);

        // With no data the caller gets a zero-length array, not null.
        return result?.Data ?? [];
    }
}
