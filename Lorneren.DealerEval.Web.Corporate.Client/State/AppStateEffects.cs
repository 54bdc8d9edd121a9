/*
 * Turns an InitializeRemoteData action into two follow-up actions after fetching zones and then
 * districts.
 */
using System.Threading.Tasks;
using Lorneren.DealerEval.Web.Corporate.Client.Services.Interfaces;
using Fluxor;

namespace Lorneren.DealerEval.Web.Corporate.Client.State;

// Loads zone and district data when remote data initialization is requested.
public class AppStateEffects
{
    private readonly IDistrictsService _districtsService;
    private readonly IZonesService _zonesService;

    public AppStateEffects(IDistrictsService districtsService, IZonesService zonesService)
    {
        _districtsService = districtsService;
        _zonesService = zonesService;
    }

    [EffectMethod(typeof(AppStateActions.InitializeRemoteData))]
    public async Task LoadZoneDistrictDataAsync(IDispatcher dispatcher)
    {
        // The two calls are awaited one after the other, and neither can be cancelled. If either
        // throws, nothing is dispatched and RemoteDataIsInitialized stays false.
        var allZones = await _zonesService.GetAllZonesAsync(CancellationToken.None);
        var districts = await _districtsService.SearchDistrictsAsync(new Lorneren.DealerEval.Application.Features.Districts.Queries.SearchDistricts.Query(), CancellationToken.None);

        // SetData goes first, so by the time the flag reads true the lists are already in state.
        dispatcher.Dispatch(new AppStateActions.SetData(allZones, districts));
        dispatcher.Dispatch(new AppStateActions.SetDataInitialized());
    }
}
