/*
 * Base for a district picker that splits districts into a DSM (Sales) list and a DBM list. Each
 * list is built from the app state's AllDistricts and narrowed by the Zones of the matching
 * manager type. Selections arrive either as view models or as JSON strings produced by
 * ModelConverter, and are turned into summary text such as "DSM: ..., All DBM".
 * SelectedDistrictsChangedInternal records the selection and raises SelectedDistrictsChanged.
 * ZonesChangedInternal first prunes the selection to the new zones and then goes through that same
 * method. A selection that is empty or covers every available district is stored as empty, meaning
 * all.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Lorneren.DealerEval.Application.Features.Districts.Models;
using Fluxor;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.State;
using Lorneren.DealerEval.Web.Shared.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

public abstract class DistrictByTypePickerBase : ComponentBase
{
  [Parameter]
  public IEnumerable<ZoneByType> Zones { get; set; } = new List<ZoneByType>();

  [Parameter]
  public IEnumerable<DistrictViewModel> SelectedDistricts { get; set; } = Array.Empty<DistrictViewModel>();

  [Parameter]
  public EventCallback<IEnumerable<DistrictViewModel>> SelectedDistrictsChanged { get; set; }

  [Inject]
  public IState<AppState> AppState { get; set; } = default!;

  [Inject]
  public IDispatcher Dispatcher { get; set; } = default!;

  protected virtual string _placeholder => "SHOW ALL DISTRICTS";
  /// <summary>
  /// True when the selection means every district. It starts true so the picker opens showing all,
  /// and ZonesChangedInternal clears the selection rather than filtering it while this holds.
  /// </summary>
  protected bool _allDistrictsSelected = true;
  protected bool _hideStatusPickerHeaders = true;

  /// <summary>
  /// Recomputed on every read. When Zones holds at least one Sales zone, only AllDistricts in those
  /// zone ids are kept; otherwise every district is. Each is copied into a new view model stamped
  /// with Sales, so it can be told apart from the DBM copy of the same district.
  /// </summary>
  protected IEnumerable<DistrictViewModel> _availableSalesDistricts => (Zones.Any(z => z.Type == ManagerType.Sales) ?
    AppState.Value.AllDistricts.Where(x => Zones.Any(z => z.Type == ManagerType.Sales && z.Zone.Id == x.ZoneId)) : AppState.Value.AllDistricts).Select(x => new DistrictViewModel()
    {
      Id = x.Id,
      Name = x.Name,
      ZoneId = x.ZoneId,
      ZoneName = x.ZoneName,
      Type = ManagerType.Sales
    });
  /// <summary>
  /// Same rule for DBM zones, stamping DBM, so one district can appear once in each list.
  /// </summary>
  protected IEnumerable<DistrictViewModel> _availableDbmDistricts => (Zones.Any(z => z.Type == ManagerType.DBM) ?
    AppState.Value.AllDistricts.Where(x => Zones.Any(z => z.Type == ManagerType.DBM && z.Zone.Id == x.ZoneId)) : AppState.Value.AllDistricts).Select(x => new DistrictViewModel()
    {
      Id = x.Id,
      Name = x.Name,
      ZoneId = x.ZoneId,
      ZoneName = x.ZoneName,
      Type = ManagerType.DBM
    });

  /// <summary>
  /// Dispatches InitializeRemoteData only while RemoteDataIsInitialized is false, before the base
  /// initialization runs.
  /// </summary>
  protected override Task OnInitializedAsync()
  {
    if (!AppState.Value.RemoteDataIsInitialized)
    {
      Dispatcher.Dispatch(new AppStateActions.InitializeRemoteData());
    }

    return base.OnInitializedAsync();
  }

  /// <summary>
  /// Turns each option into its JSON text, which is the string form that
  /// GetDistrictsMultiSelectText(List&lt;string&gt;) deserializes back into models.
  /// </summary>
  protected MudBlazor.Converter<DistrictViewModel, string> ModelConverter = new MudBlazor.Converter<DistrictViewModel, string>()
  {
    SetFunc = model => JsonSerializer.Serialize(model)
  };

  protected async Task SelectedDistrictsChangedInternal(IEnumerable<DistrictViewModel> selectedDistricts)
  {
    // All is assumed when nothing is selected or the count equals both lists together. With 3 DBM
    // and 4 Sales districts available, picking 7 counts as all. Only counts are compared, not
    // which items were picked.
    _allDistrictsSelected = !selectedDistricts.Any() ||
                              (selectedDistricts.Any() && selectedDistricts.Count() == _availableDbmDistricts.Count() + _availableSalesDistricts.Count());
    // An all-selection is normalized to an empty sequence, so the callback receives empty to mean
    // all.
    SelectedDistricts = _allDistrictsSelected ? Enumerable.Empty<DistrictViewModel>() : selectedDistricts;

    await SelectedDistrictsChanged.InvokeAsync(SelectedDistricts);
  }

  /// <summary>
  /// Zones is replaced first so the available lists read below are recomputed against the new
  /// zones.
  /// </summary>
  public Task ZonesChangedInternal(IEnumerable<ZoneByType> selectedZones)
  {
    Zones = selectedZones;

    if (_allDistrictsSelected)
    {
      SelectedDistricts = Enumerable.Empty<DistrictViewModel>();
    }
    else
    {
      // Keeps only picks still offered under their own type, so a Sales pick in a zone that left
      // the Sales filter is dropped. ToList fixes the result at this point.
      SelectedDistricts = SelectedDistricts
        .Where(district =>
          (district.Type == ManagerType.Sales && _availableSalesDistricts.Contains(district)) ||
          (district.Type == ManagerType.DBM && _availableDbmDistricts.Contains(district)))
        .ToList();
    }

    // Routing through SelectedDistrictsChangedInternal re-applies the all rule to the pruned list
    // and raises the callback.
    return SelectedDistrictsChangedInternal(SelectedDistricts);
  }

  /// <summary>
  /// Splits the stored selection by type for the summary text.
  /// </summary>
  public string GetDistrictsMultiSelectText()
  {
    return GetDistrictsMultiSelectText(
        SelectedDistricts.Where(x => x.Type == ManagerType.DBM).ToList(),
        SelectedDistricts.Where(x => x.Type == ManagerType.Sales).ToList());
  }

  /// <summary>
  /// Takes the JSON strings made by ModelConverter, deserializes each one and splits them by Type.
  /// </summary>
  public string GetDistrictsMultiSelectText(List<string> selectedValues)
  {
    var models = selectedValues.Select(v => JsonSerializer.Deserialize<DistrictViewModel>(v)).ToList();

    var selectedDbmDistricts = models.Where(x => x.Type == ManagerType.DBM).ToList();
    var selectedDsmDistricts = models.Where(x => x.Type == ManagerType.Sales).ToList();

    return GetDistrictsMultiSelectText(selectedDbmDistricts, selectedDsmDistricts);
  }

  public string GetDistrictsMultiSelectText(List<DistrictViewModel> selectedDbmDistricts, List<DistrictViewModel> selectedDsmDistricts)
  {
    // A type counts as all when none of it is picked or its pick count equals its available count;
    // for example, 0 of 3 DBM gives "All DBM".
    bool allDBMSelected = selectedDbmDistricts.Count == 0 ||
    (selectedDbmDistricts.Count > 0 && selectedDbmDistricts.Count == _availableDbmDistricts.Count());

    bool allDSMSelected = selectedDsmDistricts.Count == 0 ||
      (selectedDsmDistricts.Count > 0 && selectedDsmDistricts.Count == _availableSalesDistricts.Count());

    // Picks are labelled as zone name followed by district name and sorted. With Sales picks B2
    // and A1 and no DBM picks, the result is "DSM: A1, B2, All DBM".
    string dsmText = allDSMSelected ? "All DSM" : $"DSM: {String.Join(", ", selectedDsmDistricts.Select(x => $"{x.ZoneName}{x.Name}").OrderBy(x => x))}";
    string dbmText = allDBMSelected ? "All DBM" : $"DBM: {String.Join(", ", selectedDbmDistricts.Select(x => $"{x.ZoneName}{x.Name}").OrderBy(x => x))}";

    return $"{dsmText}, {dbmText}";
  }

  /// <summary>
  /// Same zone-plus-district label that the summary text uses.
  /// </summary>
  protected string GetModelDisplay(DistrictViewModel model)
  {
    return model.ZoneName + model.Name;
  }
}
