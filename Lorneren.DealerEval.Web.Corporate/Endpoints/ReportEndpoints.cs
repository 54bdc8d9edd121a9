/*
 * Maps the report routes under one authorized api/reports group. Each one is a POST whose query
 * binds from the JSON body and goes straight to SendApiAsync.
 */
using Lorneren.DealerEval.Application.Features.Evaluations.Queries;
using Lorneren.DealerEval.Application.Features.Report.Queries;
using Lorneren.DealerEval.Web.Corporate.Api;
using MediatR;

namespace Lorneren.DealerEval.Web.Corporate.Endpoints;

public static class ReportEndpoints
{
    public static void MapReportEndpoints(this IEndpointRouteBuilder app)
    {
        var reports = app.MapGroup("api/reports").RequireAuthorization();

        reports.MapPost("summary", (GenerateSummaryReport.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        // The metrics and the CSV export are separate requests, each bound from its own posted
        // query.
        reports.MapPost("custom/metrics", (GetCustomReportMetrics.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));

        reports.MapPost("custom/export/csv", (GetCustomReportCsv.Query query, ISender sender, CancellationToken cancellationToken) =>
            sender.SendApiAsync(query, cancellationToken));
    }
}
