/*
 * Base for a combined zone and district picker that hands each zone change to the
 * DistrictPickerBase child in _districtPickerBase before it records the zones and raises
 * SelectedZonesChanged.
 */
using System.Collections.Generic;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Lorneren.DealerEval.Application.Features.Zones.Models;
using Microsoft.AspNetCore.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class ZoneAndDistrictPickerBase : ComponentBase
{
  [Parameter]
  public IEnumerable<ZoneViewModel> SelectedZones { get; set; } = new List<ZoneViewModel>();

  [Parameter]
  public IEnumerable<DistrictViewModel> SelectedDistricts { get; set; } = new List<DistrictViewModel>();

  [Parameter]
  public EventCallback<IEnumerable<ZoneViewModel>> SelectedZonesChanged { get; set; }

  [Parameter]
  public EventCallback<IEnumerable<DistrictViewModel>> SelectedDistrictsChanged { get; set; }

  protected DistrictPickerBase? _districtPickerBase;

  protected async Task SelectedZonesChangedInternalAsync(IEnumerable<ZoneViewModel> selectedZones)
  {
    // The child replaces its zones, prunes its selection and reports its districts first, so the
    // district update goes out before the zone update.
    await _districtPickerBase.ZonesChangedInternal(selectedZones);
    SelectedZones = selectedZones;
    await SelectedZonesChanged.InvokeAsync(SelectedZones);
  }
}
