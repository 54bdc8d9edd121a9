/*
 * Base for zone pickers whose items pair a zone with a manager type. Zones are read live from the
 * Fluxor store, and loading is requested once if the store has not fetched remote data yet.
 * Derived pickers call SelectedZonesChangedInternal to record a pick and pass it to the parent.
 * The summary text treats Sales and DBM picks as separate groups.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Application.Common.Interfaces;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Lorneren.DealerEval.Web.Shared.Components;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Web.Corporate.Client.State;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class ZoneByTypePickerBase : FluxorComponent
{
    #region Parameters
    [Parameter]
    public IEnumerable<ZoneByType> SelectedZones { get; set; } = new List<ZoneByType>();

    [Parameter]
    public EventCallback<IEnumerable<ZoneByType>> SelectedZonesChanged { get; set; }
    #endregion

    #region Fluxor
    [Inject]
    public IState<AppState> AppState { get; set; }
    [Inject]
    public IDispatcher Dispatcher { get; set; }
    #endregion

    #region Fields  
    protected IEnumerable<ZoneViewModel> _availableZones => AppState.Value.AllZones;
    #endregion

    #region Properties   
    protected virtual string _placeholder => "SHOW ALL ZONES";
    #endregion

    #region Initialization
    protected override Task OnInitializedAsync()
    {
        // Initialize remote data.
        if (AppState.Value.RemoteDataIsInitialized == false)
        {
            // This only dispatches: _availableZones holds whatever AllZones contains until the
            // store is filled, and FluxorComponent re-renders when that state changes.
            Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
        }

        return base.OnInitializedAsync();
    }
    #endregion

    #region UI Methods   
    protected string GetZonesMultiSelectText()
    {
        return GetZonesMultiSelectText(SelectedZones.Select(GetModelName).ToList());
    }

    protected string GetZonesMultiSelectText(List<string> selectedZoneNames)
    {
        var dsms = SelectedZones.Where(x => x.Type == ManagerType.Sales);
        var dbms = SelectedZones.Where(x => x.Type == ManagerType.DBM);
        // A group reads as all when nothing of that type is picked or its count equals the number
        // of zones. With 5 zones and Sales picks North and East, the text is "DSM: East, North,
        // All DBM".
        var allDSMSelected = dsms.Count() == 0 || dsms.Count() == _availableZones.Count();
        var allDBMSelected = dbms.Count() == 0 || dbms.Count() == _availableZones.Count();

        var dsm = allDSMSelected
            ? "All DSM"
            : $"DSM: {string.Join(", ", dsms.Select(x => x.Zone.Name).OrderBy(x =>x))}";
        
        var dbm = allDBMSelected
            ? "All DBM"
            : $"DBM: {string.Join(", ", dbms.Select(x => x.Zone.Name).OrderBy(x => x))}";
        
        return $"{dsm}, {dbm}";        
    }

    protected Task SelectedZonesChangedInternal(IEnumerable<ZoneByType> selectedZones)
    {
        SelectedZones = selectedZones;
        // When the total number of picked entries equals the zone count, the parent receives an
        // empty set, so an empty set and a full one mean the same to callers.
        var sz = (selectedZones.Count() == _availableZones.Count()) ? Enumerable.Empty<ZoneByType>() : selectedZones;
        return SelectedZonesChanged.InvokeAsync(sz);
    }

    protected string GetModelName(ZoneByType model)
    {
        return model.Zone.Name;
    }   
    #endregion

    protected MudBlazor.Converter<ZoneByType, string> ModelConverter = new()
    {
        SetFunc = model => JsonSerializer.Serialize(model)
    };
    protected bool _hideStatusPickerHeaders = true;
} 
