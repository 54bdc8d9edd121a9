/*
 * Base for a combined zone and typed-district picker that keeps its own copies of the chosen zones
 * and districts and reports them through three callbacks. A zone change is stored and pushed into
 * the child picker in _districtPickerBase, so the child can prune its districts against the new
 * zones. Only after that is the change reported as SelectedZonesChanged and, as a tuple, through
 * SelectedValuesChanged. A district change is stored and reported the same way, so each
 * SelectedValuesChanged call carries both current values.
 */
using System.Collections.Generic;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class ZoneAndDistrictByTypePickerBase : FluxorComponent
{
  protected IEnumerable<ZoneByType> _selectedZones = Array.Empty<ZoneByType>();
  protected IEnumerable<DistrictViewModel> _selectedDistricts = Array.Empty<DistrictViewModel>();
  protected bool _hideStatusPickerHeaders = true;
  protected DistrictByTypePickerBase? _districtPickerBase;

  [Parameter]
  public EventCallback<IEnumerable<ZoneByType>> SelectedZonesChanged { get; set; }

  [Parameter]
  public EventCallback<IEnumerable<DistrictViewModel>> SelectedDistrictsChanged { get; set; }

  [Parameter]
  public EventCallback<(IEnumerable<ZoneByType> , IEnumerable<DistrictViewModel>)> SelectedValuesChanged { get; set; }

  [Inject]
  public IState<AppState> AppState { get; set; } = default!;

  [Inject]
  public IDispatcher Dispatcher { get; set; } = default!;


  /// <summary>
  /// Dispatches InitializeRemoteData only when the shared state reports the remote data as not yet
  /// initialized.
  /// </summary>
  protected override Task OnInitializedAsync()
  {
    if (!AppState.Value.RemoteDataIsInitialized)
    {
      Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
    }

    return base.OnInitializedAsync();
  }

  protected async Task OnZonesChanged(IEnumerable<ZoneByType> selectedZones)
  {
    _selectedZones = selectedZones;
    // Expects the child picker reference to be set before any zone change arrives. The child's
    // pruning finishes before the zone callbacks fire.
    await _districtPickerBase.ZonesChangedInternal(selectedZones);
    await SelectedZonesChanged.InvokeAsync(_selectedZones);
    await SelectedValuesChanged.InvokeAsync((_selectedZones, _selectedDistricts));
  }

  protected async Task OnDistrictsChanged(IEnumerable<DistrictViewModel> selectedDistricts)
  {
    _selectedDistricts = selectedDistricts;
    await SelectedDistrictsChanged.InvokeAsync(_selectedDistricts);
    // The tuple pairs the new districts with the zones already stored.
    await SelectedValuesChanged.InvokeAsync((_selectedZones, _selectedDistricts));
  }

  protected string GetDistrictName(DistrictViewModel model)
  {
    return model.ZoneName + model.Name;
  }
}
