/*
 * Fluxor feature state for app-wide lookups, together with the reducers that produce it. Each
 * reducer returns a fresh record through with and leaves the incoming state untouched. The data
 * and the initialized flag are set by separate actions.
 */
using System.Collections.Generic;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.State;

// Stores zone and district lookup data and the active business unit across all pages.
[FeatureState]
public record AppState
{
    public BusinessUnits BusinessUnit { get; init; } = BusinessUnits.Powersports;
    public bool RemoteDataIsInitialized { get; init; }
    /// <summary>
    /// Empty rather than null, so pages can bind before the remote load finishes.
    /// </summary>
    public List<ZoneViewModel> AllZones { get; init; } = new();
    public List<DistrictViewModel> AllDistricts { get; init; } = new();
}

public static class AppStateReducers
{
    [ReducerMethod]
    public static AppState OnSetBusinessUnit(AppState state, AppStateActions.SetBusinessUnit action)
    {
        return state with { BusinessUnit = action.businessUnit };
    }

    [ReducerMethod]
    public static AppState OnSetData(AppState state, AppStateActions.SetData action)
    {
        // The action's lists are stored by reference, not copied.
        return state with
        {
            AllZones = action.zones,
            AllDistricts = action.districts
        };
    }

    [ReducerMethod]
    public static AppState OnSetDataInitialized(AppState state, AppStateActions.SetDataInitialized action)
    {
        // Ignores the action's contents. No reducer here sets the flag back to false.
        return state with { RemoteDataIsInitialized = true };
    }
}
