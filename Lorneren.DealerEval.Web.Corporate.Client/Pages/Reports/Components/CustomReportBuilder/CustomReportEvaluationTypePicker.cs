/*
 * Custom-report version of the evaluation type picker. It sets "All" as the empty placeholder and,
 * in the report summary, replaces that placeholder with "All Types".
 */
using Lorneren.DealerEval.Web.Shared.Components;

namespace Lorneren.DealerEval.Web.Corporate.Client.Pages.Reports.Components.CustomReportBuilder;

public partial class CustomReportEvaluationTypePicker : EvaluationTypePickerBase
{
    protected override string _placeholder => "All";
    
    public static string GetDefaultCustomReportDisplayText()
    {
        return "All Types";
    }

    public string GetCustomReportDisplayText()
    {
        var types = GetTypesMultiSelectText();
        // The string returned by the base is compared with the placeholder, so only an exact "All"
        // is swapped for "All Types".
        types = types == _placeholder ? GetDefaultCustomReportDisplayText() : types;
        return types;
    }
}
