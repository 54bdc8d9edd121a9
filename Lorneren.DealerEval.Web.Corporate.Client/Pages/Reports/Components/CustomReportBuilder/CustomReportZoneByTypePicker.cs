/*
 * Custom-report version of the zone-by-type picker. Selections are ZoneByType pairs, so the same
 * zone can be picked as a DSM (Sales) zone, a DBM zone, or both. The summary describes each type
 * on its own and reads as "All" when a type has none or all of its zones selected.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;
using Lorneren.DealerEval.Web.Shared.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

public partial class CustomReportZoneByTypePicker : ZoneByTypePickerBase
{
    protected override string _placeholder => "All";
    public static string GetDefaultCustomReportDisplayText()
    {
        return "All DSM Zones, All DBM Zones";
    }

    public string GetCustomReportDisplayText()
    {
        var salesSelections = SelectedZones
            .Where(x => x.Type == ManagerType.Sales);
        var dbmSelections = SelectedZones
            .Where(x => x.Type == ManagerType.DBM);

        // Both types are measured against the same _availableZones count because every available
        // zone is offered once per type. For example, with 4 zones, 4 Sales picks give "All DSM
        // Zones", and 0 DBM picks give "All DBM Zones".
        bool isAllDsmSelected = salesSelections.Count() == 0 || salesSelections.Count() == _availableZones.Count();
        bool isAllDbmSelected = dbmSelections.Count() == 0 || dbmSelections.Count() == _availableZones.Count();
        
        // The listed names are the bare zone names sorted alphabetically; the type is carried by
        // the prefix instead.
        var dsmZoneLabel = isAllDsmSelected ? "All DSM Zones" : $"DSM Zones: {string.Join(", ", salesSelections.Select(x=>x.Zone.Name).OrderBy(x => x))}";
        var dbmZoneLabel = isAllDbmSelected ? "All DBM Zones" : $"DBM Zones: {string.Join(", ",dbmSelections.Select(x => x.Zone.Name).OrderBy(x => x))}";
        return $"{dsmZoneLabel}, {dbmZoneLabel}";
    }
}
