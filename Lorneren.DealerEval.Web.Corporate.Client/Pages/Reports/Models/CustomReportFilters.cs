/*
 * Holds a user's filter choices for a custom report as one mutable record: an optional date range,
 * lists of selected IDs or state strings per filter category, and a flag for including questions
 * and answers. Each selection list sits beside a display string seeded from the matching picker's
 * default text, so a fresh instance starts with every list empty and every summary showing the
 * picker default.
 */
using Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Models;

/// <summary>
/// As a record, its equality and with-copies use the list references, so a copy made with with
/// shares the same lists as its source.
/// </summary>
public record CustomReportFilters
{
    public DateTime? FromDate { get; set; } = null;
    public DateTime? ToDate { get; set; } = null;

    // Evaluation Type Filter

    public List<int> SelectedEvaluationStatusIds { get; set; } = new();

    public string SelectedEvaluationStatusesDisplayText { get; set; } =
        Web.Shared.Components.CustomReport.CustomReportEvaluationStatusPicker.GetDefaultCustomReportDisplayText();

    public List<int> SelectedEvaluationTypeIds { get; set; } = new();
    public string SelectedEvaluationTypesDisplayText { get; set; } = CustomReportEvaluationTypePicker.GetDefaultCustomReportDisplayText();

    // Dealer Filters

    public List<int> SelectedDealerIds { get; set; } = new();
    public string SelectedDealerIdsDisplayText { get; set; } = CustomReportDealerDrillDownPicker.GetDefaultCustomReportDisplayText();

    // National Zone Filters

    public List<int> SelectedSalesZoneIds { get; set; } = new();

    public List<int> SelectedDBMZoneIds { get; set; } = new();

    /// <summary>
    /// One summary string covers both the sales and DBM zone lists above.
    /// </summary>
    public string SelectedZoneIdsDisplayText { get; set; } = CustomReportZoneByTypePicker.GetDefaultCustomReportDisplayText();

    // Dealer Performance Level Filter

    public List<int> SelectedLevelIds { get; set; } = new();

    public string SelectedLevelIdsDisplayText { get; set; } =
        Web.Shared.Components.CustomReport.CustomReportLevelPicker.GetDefaultCustomReportDisplayText();

    // District evaluation filter
    public List<int> SelectedSalesDistrictIds { get; set; } = new();

    public List<int> SelectedDBMDistrictIds { get; set; } = new();
    public string SelectedDistrictIdsDisplayText { get; set; } = CustomReportDistrictByTypePicker.GetDefaultCustomReportDisplayText();

    // State Evaluation Filter

    public List<string> SelectedStates { get; set; } = new();

    /// <summary>
    /// The selected states are held as strings, unlike the integer IDs of the other filters.
    /// </summary>
    public string SelectedStateIdsDisplayText { get; set; } = Web.Shared.Components.CustomReport.CustomReportStatePicker.GetDefaultCustomReportDisplayText();

    // Configurable Information to Include with Report

    public bool IncludeQuestionsAndAnswers { get; set; } = false;
}
