/*
 * One month's row of an evaluation summary report: the year and month, a derived month start, and
 * four counts. It also has static Sort definitions, each a lowercase key paired with a selector,
 * so callers can pick the sort column by name.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using System;

namespace Lorneren.DealerEval.Application.Features.Report.Models;

public class EvaluationSummaryReportViewModel : ISortOn<EvaluationSummaryReportViewModel>
{
    public int Year { get; set; }
    public int Month { get; set; }
    /// <summary>
    /// Computed on each read as UTC midnight on the first of the month. The DateTime constructor
    /// throws if Month is outside 1–12 or Year is outside 1–9999.
    /// </summary>
    public DateTime EvalMonth { get { return new DateTime(Year, Month, 1, 0, 0, 0, DateTimeKind.Utc); } }
    public int DSMs { get; set; }
    public int DBMs { get; set; }
    public int Compliant { get; set; }
    public int NotCompliant { get; set; }

    /// <summary>
    /// The key is an integer, not EvalMonth, so no DateTime is built. For example, year 2 month 11
    /// gives 211, which sorts before year 3 month 1 at 301.
    /// </summary>
    public static readonly Sort<EvaluationSummaryReportViewModel> EvalMonthSort = new("evalmonth", item => item.Year * 100 + item.Month);
    public static readonly Sort<EvaluationSummaryReportViewModel> DSMSort = new("dsm", item => item.DSMs);
    public static readonly Sort<EvaluationSummaryReportViewModel> DBMSort = new("dbm", item => item.DBMs);
    public static readonly Sort<EvaluationSummaryReportViewModel> CompliantSort = new("compliant", item => item.Compliant);
    public static readonly Sort<EvaluationSummaryReportViewModel> NotCompliantSort = new("notcompliant", item => item.NotCompliant);
}
