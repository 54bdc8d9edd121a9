/*
 * Renders the custom report filter components with bUnit and drives them through the MudBlazor
 * controls they contain, checking what each raises through its changed callback. The constructor
 * pins TimeProvider and IDateUtilities to one fixed instant so the preset date ranges are
 * predictable, sets JS interop to loose so MudBlazor's script calls need no setup, and renders
 * MudPopoverProvider first for the popovers these controls open.
 */
using Bunit;
using Lorneren.DealerEval.Application.Common.Utilities;
using Lorneren.DealerEval.Domain.Data.Server.Enums;
using Lorneren.DealerEval.Tests.Application;
using Lorneren.DealerEval.Web.Shared.Components.CustomReport;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter;
using Lorneren.DealerEval.Web.Shared.Components.EvaluationStatusAndTypeFilter.Models;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Xunit;
using static Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter.DateRangeFilterBase;

namespace Lorneren.DealerEval.Tests.WebShared;

public class FilterComponentTests : BunitContext, IAsyncLifetime
{
    public FilterComponentTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddMudServices();
        var time = new FixedClock(new DateTimeOffset(2024, 5, 15, 10, 0, 0, TimeSpan.Zero));
        Services.AddSingleton<TimeProvider>(time);
        Services.AddSingleton<IDateUtilities>(new DateUtilities(time));
        Render<MudPopoverProvider>();
    }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;
    /// <summary>
    /// Routes xUnit's async teardown to the bUnit context's own DisposeAsync.
    /// </summary>
    async Task IAsyncLifetime.DisposeAsync() => await DisposeAsync();

    [Theory]
    [InlineData("Past 30 Days", "2024-04-15T00:00:00.000", "2024-05-15T10:00:00.000")]
    [InlineData("This Quarter", "2024-04-01T00:00:00.000", "2024-06-30T23:59:59.999")]
    [InlineData("Last Quarter", "2024-01-01T00:00:00.000", "2024-03-31T23:59:59.999")]
    [InlineData("Current Year", "2024-01-01T00:00:00.000", "2024-12-31T23:59:59.999")]
    public async Task DateRangePicker_PresetGivesItsRange(string option, string start, string end)
    {
        DateRange? selected = null;
        // The callback stores the last range raised so the assertions can read it.
        var cut = Render<CustomReportDateRangePicker>(p => p.Add(x => x.SelectedValueChanged, (DateRange r) => selected = r));

        var radio = cut.FindComponents<MudRadio<DateRangeOption>>().Single(r => r.Instance.Value.Name == option);
        // Raising the radio group's ValueChanged with the chosen option stands in for a click, and
        // InvokeAsync runs it on the renderer's dispatcher.
        await cut.InvokeAsync(() => cut.FindComponent<MudRadioGroup<DateRangeOption>>().Instance.ValueChanged.InvokeAsync(radio.Instance.Value));

        // Past 30 Days starts at midnight thirty days back and ends at the fixed current time,
        // while the quarter and year presets end at the last millisecond of their final day.
        Assert.Equal(start, selected!.Start!.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
        Assert.Equal(end, selected.End!.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
        // The picker also shows the chosen range in its markup as two MM/dd/yyyy dates joined by
        // "to".
        Assert.Contains($"{selected.Start:MM/dd/yyyy} to {selected.End:MM/dd/yyyy}", cut.Markup);
    }

    [Fact]
    public void LevelPicker_SelectAllMeansNoFilter_UncheckingOneNarrowsIt()
    {
        var changes = new List<Levels[]>();
        var cut = Render<CustomReportLevelPicker>(p => p.Add(x => x.SelectedLevelsChanged, (IEnumerable<Levels> l) => changes.Add(l.ToArray())));

        // Checking All Levels raises an empty list, meaning no level filter, and every box shows
        // as checked.
        cut.FindComponents<MudCheckBox<bool>>().Single(c => c.Instance.Label == "All Levels").Find("input").Change(true);
        Assert.Empty(changes[^1]);
        Assert.All(cut.FindComponents<MudCheckBox<bool>>(), c => Assert.True(c.Instance.Value));

        // Unchecking Level 2 leaves levels 1, 3, 4 and 5 and clears All Levels.
        cut.FindComponents<MudCheckBox<bool>>().Single(c => c.Instance.Label == "Level 2 Dealers").Find("input").Change(false);
        Assert.Equal(new[] { 1, 3, 4, 5 }, changes[^1].Select(l => l.Value).OrderBy(v => v));
        Assert.False(cut.FindComponents<MudCheckBox<bool>>().Single(c => c.Instance.Label == "All Levels").Instance.Value);
    }

    [Fact]
    public async Task StatusAndTypePicker_SplitsStatusesByType_AllOfATypeMeansNoFilter()
    {
        EvaluationStatusByType? selected = null;
        var cut = Render<EvaluationStatusAndTypePicker>(p => p.Add(x => x.SelectedStatusesByTypeChanged, (EvaluationStatusByType s) => selected = s));

        // All evaluation statuses under DSM, plus only NotCompliant under DBM: a type with every
        // status picked yields an empty id list, while a partial pick keeps its ids.
        var picked = EvaluationStatuses.ListForEvaluation.Select(s => new EvaluationStatusAndType(s, EvaluationTypes.DSM))
            .Append(new EvaluationStatusAndType(EvaluationStatuses.NotCompliant, EvaluationTypes.DBM));
        await cut.InvokeAsync(() => cut.FindComponent<MudSelect<EvaluationStatusAndType>>().Instance.SelectedValuesChanged.InvokeAsync(picked));

        Assert.Empty(selected!.DsmEvaluationStatusIds);
        Assert.Equal(new[] { EvaluationStatuses.NotCompliant.Value }, selected.DbmEvaluationStatusIds);
    }
}
