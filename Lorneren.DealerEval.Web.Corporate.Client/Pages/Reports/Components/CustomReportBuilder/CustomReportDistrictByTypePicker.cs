/*
 * Narrows the district-by-type picker for the custom report builder: selected districts are split
 * into DSM (Sales) and DBM groups, and each group is summarised on its own. A group reads as "All"
 * when nothing is picked in it or when every available district of that type is picked.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Web.Corporate.Client.Shared.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

public partial class CustomReportDistrictByTypePicker : DistrictByTypePickerBase
{
    /// <summary>
    /// With no selection, the inherited picker text shows "All" rather than a prompt.
    /// </summary>
    protected override string _placeholder => "All";

    /// <summary>
    /// Static, so the builder can show the summary before any picker instance exists; it matches
    /// what GetCustomReportDisplayText returns when nothing is selected.
    /// </summary>
    public static string GetDefaultCustomReportDisplayText()
    {
        return "All DSM Districts, All DBM Districts";
    }

    public string GetCustomReportDisplayText()
    {
        //get the list of the selected districts by type
        var salesDistrictSeletections = SelectedDistricts
            .Where(x => x.Type == ManagerType.Sales)
            .ToList();
        var dbmDistrictSelections = SelectedDistricts
            .Where(x => x.Type == ManagerType.DBM)
            .ToList();

        // An empty selection and a full selection both count as "all". For example, with 3
        // available DBM districts, 0 or 3 picked gives "All DBM Districts", while 2 picked lists
        // those two.
        bool isAllDbmSelected = dbmDistrictSelections.Count == 0 ||
                                (dbmDistrictSelections.Count > 0 &&
                                 dbmDistrictSelections.Count == _availableDbmDistricts.Count());
        
        var salesDistrictLabel = salesDistrictSeletections.Count == 0 ||
                                 (salesDistrictSeletections.Count > 0 &&
                                  salesDistrictSeletections.Count == _availableSalesDistricts.Count())
            ? "All DSM Districts"
            : $"DSM Districts: {string.Join(", ", salesDistrictSeletections.Select(x=>x.ZoneName + x.Name).OrderBy(x => x))}";
        var dbmDistrictLabel = isAllDbmSelected
            ? "All DBM Districts"
            : $"DBM Districts: {string.Join(", ",dbmDistrictSelections.Select(x => x.ZoneName + x.Name).OrderBy(x => x))}";
        return $"{salesDistrictLabel}, {dbmDistrictLabel}";
    }
}
