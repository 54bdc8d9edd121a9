/*
 * Base for pickers over plain zones that follows the same store-loading and selection flow as the
 * by-type picker. It derives from ComponentBase, so it does not re-render on its own when the
 * store changes. A selection is summarised as its sorted zone names, or as the placeholder when it
 * counts as all.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Fluxor;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class ZonePickerBase : ComponentBase
{
    #region Parameters
    [Parameter]
    public IEnumerable<ZoneViewModel> SelectedZones { get; set; } = new List<ZoneViewModel>();

    [Parameter]
    public EventCallback<IEnumerable<ZoneViewModel>> SelectedZonesChanged { get; set; }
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
        if (AppState.Value.RemoteDataIsInitialized == false)   // Initialize remote data.
        {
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
        if (!AllSelected(selectedZoneNames))
        {
            // Names are sorted so the text does not depend on the order of clicks; picks C and A
            // give "A, C".
            return string.Join(", ", selectedZoneNames.OrderBy(x => x));
        }
        return _placeholder;
    }

    protected bool AllSelected()
    {
        return AllSelected(SelectedZones.Select(x => x.Name).ToList());
    }

    protected bool AllSelected(List<string> selectedZoneNames)
    {
        // An empty list counts as all, and so does any count not below the zone count. With 6
        // zones, 3 picks give false, while 0 or 6 picks give true.
        return !selectedZoneNames.Any() ||
                !(selectedZoneNames.Count() < _availableZones.Count());
    }

    protected Task SelectedZonesChangedInternal(IEnumerable<ZoneViewModel> selectedZones)
    {
        SelectedZones = selectedZones;
        // Picking every zone is reported to the parent as an empty set, in line with AllSelected's
        // rule that empty means all.
        var sz = (selectedZones.Count() == _availableZones.Count()) ? Enumerable.Empty<ZoneViewModel>() : selectedZones;
        return SelectedZonesChanged.InvokeAsync(sz);
    }

    protected string GetModelName(IHasName model)
    {
        // Takes IHasName so it can be passed as a method group to Select over ZoneViewModel items.
        return model.Name;
    }   
    #endregion
} 
