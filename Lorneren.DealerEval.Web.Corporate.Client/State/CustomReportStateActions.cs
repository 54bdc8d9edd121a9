/*
 * Declares the one action that replaces the custom report's filters.
 */
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;

namespace Lorneren.DealerEval.Web.Corporate.Client.State;

public static class CustomReportStateActions
{
    public record SetFilters(CustomReportFilters filters);
}
