/*
 * Holds the shared state and handlers for date range filter components. On initialization it
 * builds the list of preset ranges. Selection handlers then record the chosen option and value and
 * notify the parent through SelectedValueChanged. One custom option object lasts for the
 * component's life and is also the last entry in the preset list, so its range is changed in place
 * rather than replaced. Picking a preset sets the flag that hides the custom picker and clears the
 * custom range, while a custom range change selects the custom option directly.
 */
using Lorneren.DealerEval.Application.Common.Utilities;
using Microsoft.AspNetCore.Components;
using MudBlazor;


namespace Lorneren.DealerEval.Web.Shared.Components.DateRangeFilter;

public abstract class DateRangeFilterBase : ComponentBase
{
    [Parameter] public EventCallback<DateRange> SelectedValueChanged { get; set; }
    [Parameter] public DateRange SelectedValue { get; set; }
    [Parameter] public bool IncludeMostRecentOption { get; set; }
    [Parameter] public bool IncludeFutureOption { get; set; }


    [Inject] public TimeProvider TimeProvider { get; set; }
    [Inject] public IDateUtilities DateUtilities { get; set; }


    protected DateRangeOption _selectedDateRangeOption;
    protected List<DateRangeOption> _dateRangeOptions = new();
    protected bool _customDateRangePickerHidden { get; set; } = true;
    protected readonly DateRangeOption _customDateRange = new("Custom Date Range", new DateRange());

    protected async Task DateRangeChangedAsync(DateRangeOption option)
    {
        _selectedDateRangeOption = option;
        SelectedValue = option.DateRange;

        // The custom option is recognised by its name, so any option carrying the same name counts
        // as custom here.
        var selectedCustomFilter = option.Name.Equals(_customDateRange.Name);
        _customDateRangePickerHidden = !selectedCustomFilter;

        // The shared custom option is cleared, so going back to it later starts with an empty
        // range.
        if (!selectedCustomFilter)
        {
            _customDateRange.DateRange = new DateRange();
        }

        await SelectedValueChanged.InvokeAsync(SelectedValue);
    }

    protected async Task CustomDateRangeChangedAsync(DateRange? selectedCustomDateRange)
    {
        _customDateRange.DateRange = selectedCustomDateRange;
        _selectedDateRangeOption = _customDateRange;

        SelectedValue = selectedCustomDateRange;
        await SelectedValueChanged.InvokeAsync(selectedCustomDateRange);
    }

    protected override void OnInitialized()
    {
        _dateRangeOptions = new List<DateRangeOption>();

        if (IncludeMostRecentOption)
        {
            // Has no start and ends at the current UTC time.
            _dateRangeOptions.Add(new DateRangeOption("Most Recent", new DateRange(null, TimeProvider.GetUtcNow().DateTime)));
        }

        if (IncludeFutureOption)
        {
            _dateRangeOptions.Add(new DateRangeOption("Future", new DateRange(TimeProvider.GetUtcNow().DateTime, null)));
        }

        // Ranges are computed once, at initialization. Past 30 Days starts at midnight of the UTC
        // date 30 days back. Quarter and year ranges end one millisecond before the next period
        // begins, so Current Year runs from 1 January 00:00:00.000 to 31 December 23:59:59.999
        // UTC.
        _dateRangeOptions.AddRange(new List<DateRangeOption>
        {
            new DateRangeOption("Past 30 Days", new DateRange(TimeProvider.GetUtcNow().Date.AddDays(-30), TimeProvider.GetUtcNow().DateTime)),
            new DateRangeOption("This Quarter", new DateRange(DateUtilities.GetFirstDayOfCurrentQuarter(), DateUtilities.GetFirstDayOfCurrentQuarter().AddMonths(3).AddMilliseconds(-1))),
            new DateRangeOption("Last Quarter", new DateRange(DateUtilities.GetFirstDayOfCurrentQuarter().AddMonths(-3), DateUtilities.GetFirstDayOfCurrentQuarter().AddMilliseconds(-1))),
            new DateRangeOption("Current Year", new DateRange(new DateTime(TimeProvider.GetUtcNow().Year, 1, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(TimeProvider.GetUtcNow().Year + 1, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(-1))),
            _customDateRange
        });
    }

    /// <summary>
    /// Pairs a display label with its range. DateRange is settable so the custom option can be
    /// updated in place.
    /// </summary>
    public class DateRangeOption
    {
        public string Name { get; set; }
        public DateRange DateRange { get; set; }

        public DateRangeOption(string name, DateRange dateRange)
        {
            Name = name;
            DateRange = dateRange;
        }
    }
}
