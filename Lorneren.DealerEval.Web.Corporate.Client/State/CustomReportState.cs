/*
 * Holds the custom report filters as Fluxor feature state. Filters stays null until SetFilters is
 * reduced, which replaces the whole object.
 */
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.State;

[FeatureState]
public record CustomReportState
{
    public CustomReportFilters? Filters { get; init; }
}

public static class CustomReportStateReducers
{
    [ReducerMethod]
    public static CustomReportState SetFilters(CustomReportState state, CustomReportStateActions.SetFilters action)
    {
        return state with { Filters = action.filters };
    }
}
