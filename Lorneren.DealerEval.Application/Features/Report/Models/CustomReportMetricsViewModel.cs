/*
 * Integer counts for a custom report: unique dealers plus compliant, not compliant, override and
 * in-process totals.
 */
namespace Lorneren.DealerEval.Application.Features.Report.Models;

public record CustomReportMetricsViewModel
{
    public int UniqueDealers { get; set; }
    public int Compliant { get; set; }
    public int NotCompliant { get; set; }
    public int Override { get; set; }
    public int InProcess { get; set; }
}
