/*
 * Renders the level filter for custom reports as a collapsible "Level" panel with a checkbox group
 * built from _availableLevels. LevelPickerBase supplies the level list, the display names, the
 * change handler and the header text. The group receives no current selection and only reports
 * changes to SelectedLevelsChangedInternal.
 */
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;

namespace Lorneren.DealerEval.Web.Shared.Components.CustomReport;

public class CustomReportLevelPicker : LevelPickerBase
{
    /// <summary>
    /// Must equal the text GetCustomReportDisplayText compares against; there, "All" becomes "All
    /// Levels".
    /// </summary>
    protected override string _placeholder => "All";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomReportParameterPanel>(0);
        builder.AddComponentParameter(1, "Name", "Level");
        builder.AddComponentParameter(2, "SelectedValuesDisplayText", new Func<string>(GetLevelsMultiSelectText));
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            panelBuilder.OpenComponent<CheckboxGroup<Levels>>(4);
            panelBuilder.AddComponentParameter(5, "DisplayTextFunc", new Func<Levels, string>(GetLevelDisplayText));
            panelBuilder.AddComponentParameter(6, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<Levels>>(this, SelectedLevelsChangedInternal));
            panelBuilder.AddComponentParameter(7, "SelectAllText", "All Levels");
            panelBuilder.AddComponentParameter(8, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                foreach (var level in _availableLevels)
                {
                    groupBuilder.OpenComponent<CheckboxGroupItem<Levels>>(9);
                    groupBuilder.AddComponentParameter(10, "Value", level);
                    groupBuilder.CloseComponent();
                }
            }));
            panelBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static, so the default label is available without a picker instance.
    /// </summary>
    public static string GetDefaultCustomReportDisplayText()
    {
        return "All Levels";
    }

    /// <summary>
    /// Maps only the exact placeholder text to "All Levels", using an ordinal comparison. Every
    /// other text from GetLevelsMultiSelectText is returned as is.
    /// </summary>
    public string GetCustomReportDisplayText()
    {
        var multiSelectText = GetLevelsMultiSelectText();
        multiSelectText = multiSelectText == _placeholder ? GetDefaultCustomReportDisplayText() : multiSelectText;
        return multiSelectText;
    }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }
}
