/*
 * Base for a single-list district picker whose available districts are the app state's
 * AllDistricts, limited to the ids in Zones when any zone is given.
 * SelectedDistrictsChangedInternal records the selection and raises SelectedDistrictsChanged. It
 * treats an empty selection, or one as large as the available list, as all and stores it as empty.
 * ZonesChangedInternal swaps the zones, prunes the selection and then goes through the same
 * method. The summary text is the sorted zone-plus-district labels, or the placeholder when all
 * are selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Fluxor;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class DistrictPickerBase : ComponentBase
{
  [Parameter]
  public IEnumerable<ZoneViewModel> Zones { get; set; } = new List<ZoneViewModel>();

  [Parameter]
  public EventCallback<IEnumerable<ZoneViewModel>> ZonesChanged { get; set; }

  [Parameter]
  public IEnumerable<DistrictViewModel> SelectedDistricts { get; set; } = new List<DistrictViewModel>();

  [Parameter]
  public EventCallback<IEnumerable<DistrictViewModel>> SelectedDistrictsChanged { get; set; }

  [Inject]
  public IState<AppState> AppState { get; set; } = default!;

  [Inject]
  public IDispatcher Dispatcher { get; set; } = default!;

  protected virtual string _placeholder => $"SHOW ALL DISTRICTS";
  /// <summary>
  /// Starts true. While it holds, ZonesChangedInternal clears the selection instead of filtering
  /// it.
  /// </summary>
  protected bool _allDistrictsSelected = true;

  /// <summary>
  /// Re-evaluated on each read, so it follows Zones as soon as Zones is replaced. With no zones,
  /// every district is available.
  /// </summary>
  protected IEnumerable<DistrictViewModel> _availableDistricts => AppState
      .Value
      .AllDistricts
      .Where(d => !Zones.Any() || Zones.Select(x => x.Id).Contains(d.ZoneId));
  protected override Task OnInitializedAsync()
  {
    // Dispatches InitializeRemoteData only while the state reports RemoteDataIsInitialized as
    // false.
    if (!AppState.Value.RemoteDataIsInitialized)
    {
      Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
    }

    return base.OnInitializedAsync();
  }

  protected Task SelectedDistrictsChangedInternal(IEnumerable<DistrictViewModel> selectedDistricts)
  {
    // Compares counts only: 5 picks out of 5 available districts counts as all, and so does an
    // empty pick.
    _allDistrictsSelected = !selectedDistricts.Any() || selectedDistricts.Count() == _availableDistricts.Count();
    IEnumerable<DistrictViewModel> districts = _allDistrictsSelected ? Enumerable.Empty<DistrictViewModel>() : selectedDistricts;
    SelectedDistricts = districts;

    return SelectedDistrictsChanged.InvokeAsync(districts);
  }

  public Task ZonesChangedInternal(IEnumerable<ZoneViewModel> selectedZones)
  {
    Zones = selectedZones;

    if (_allDistrictsSelected)
    {
      SelectedDistricts = Enumerable.Empty<DistrictViewModel>();
    }
    else
    {
      // Drops picks that the new zones no longer offer. ToList fixes the result before it is
      // handed on.
      SelectedDistricts = SelectedDistricts.Where(district => _availableDistricts.Contains(district)).ToList();
    }

    return SelectedDistrictsChangedInternal(SelectedDistricts);
  }

  protected string GetDistrictsMultiSelectText()
  {
    // Labels the stored selection so the string overload can choose between the joined list and
    // the placeholder.
    return GetDistrictsMultiSelectText(SelectedDistricts.Select(GetModelName).ToList());
  }

  protected string GetDistrictsMultiSelectText(List<string> selectedDistrictNames)
  {
    if (!AllSelected(selectedDistrictNames))
    {
      return string.Join(", ", selectedDistrictNames.OrderBy(x => x));
    }
    else
    {
      return _placeholder;
    }
  }

  protected bool AllSelected()
  {
    return AllSelected(SelectedDistricts.Select(GetModelName));
  }

  protected bool AllSelected(IEnumerable<string> selectedDistrictNames)
  {
    // Uses >= against the available count, so an empty list, or any list at least as long as the
    // available districts, counts as all.
    return !selectedDistrictNames.Any() || selectedDistrictNames.Count() >= _availableDistricts.Count();
  }

  protected string GetModelName(DistrictViewModel model)
  {
    return model.ZoneName + model.Name;
  }
}
