/*
 * Computes UTC calendar boundaries for quarters, months, calendar years and a fiscal year that
 * starts on April 1, and a days-to-cure count. The "Current" methods read the clock from the
 * injected TimeProvider, so a fixed provider gives repeatable results. Quarter and fiscal-year
 * ends are one millisecond before the next period starts. GetDaysToCure builds on
 * GetEndOfFollowingQuarter, which builds on the private GetQuarter and GetLastDayOfQuarter
 * helpers.
 */
namespace Lorneren.DealerEval.Application.Common.Utilities;

public class DateUtilities : IDateUtilities
{
    private readonly TimeProvider _timeProvider;
    
    public DateUtilities(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Takes the quarter after the one holding the date and returns that quarter's last
    /// millisecond; for example, 2024-11-15 is Q4, so the result is 2025-03-31 23:59:59.999.
    /// </summary>
    public DateTime GetEndOfFollowingQuarter(DateTime initialDateUtc)
    {
        int quarter = GetQuarter(initialDateUtc);
        quarter += 1;

        int year = initialDateUtc.Year;
        
        // Move to the next year if quarter exceeds 4
        if (quarter == 5)
        {
            quarter = 1;
            year++;
        }

        return GetLastDayOfQuarter(year, quarter);
    }

    public DateTime GetFirstDayOfFiscalYear(DateTime dateUtc)
    {
        // Months January to March belong to the fiscal year that began the April before, so
        // 2024-02-10 gives 2023-04-01 and 2024-04-10 gives 2024-04-01.
        if (dateUtc.Month < 4)
        {
            return new DateTime(dateUtc.Year - 1, 4, 1, 0, 0, 0, DateTimeKind.Utc);
        }			
        return new DateTime(dateUtc.Year, 4, 1, 0, 0, 0, DateTimeKind.Utc);
    }
    
    public DateTime GetLastDayOfFiscalYear(DateTime dateUtc)
    {
        var firstDayOfFiscalYear = GetFirstDayOfFiscalYear(dateUtc);

        // Stepping back 1 ms and then adding a year: 2024-04-01 becomes 2024-03-31 23:59:59.999
        // and then 2025-03-31 23:59:59.999.
        firstDayOfFiscalYear = firstDayOfFiscalYear.AddMilliseconds(-1);

        return firstDayOfFiscalYear.AddYears(1);
    }
    
    public DateTime GetFirstDayOfCurrentFiscalYear()
    {
        return GetFirstDayOfFiscalYear(_timeProvider.GetUtcNow().UtcDateTime);
    }
    
    public DateTime GetLastDayOfCurrentFiscalYear()
    {
        var firstDayOfFiscalYear = GetFirstDayOfCurrentFiscalYear();

        firstDayOfFiscalYear = firstDayOfFiscalYear.AddMilliseconds(-1);

        return firstDayOfFiscalYear.AddYears(1);
    }

    public DateTime GetFirstDayOfCurrentQuarter()
    {
        var now = _timeProvider.GetUtcNow();
        var quarter = GetQuarter(now);
        // A quarter's first month is quarter*3-2, so Q3 starts in month 7.
        return new DateTime(now.Year, (quarter * 3) - 2, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    public DateTime GetFirstDayOfCurrentMonth()
    {
        var now = _timeProvider.GetUtcNow();
        return new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    public DateTime GetFirstSecondOfCurrentYear()
    {
        var now = _timeProvider.GetUtcNow();
        return new DateTime(now.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    public DateTime GetLastSecondOfCurrentYear()
    {
        var now = _timeProvider.GetUtcNow();
        // Stops at the whole second 23:59:59, so a time within the year's last second falls after
        // this bound.
        return new DateTime(now.Year, 12, 31, 23, 59, 59, DateTimeKind.Utc);
    }
    
    public int GetDaysToCure(DateTime evalCompletedDateUtc)
    {
        // Counts whole days from today's UTC date to the date part of the following quarter's end.
        // For example, completed 2024-05-10 (Q2) with today 2024-09-20 gives 2024-09-30 minus
        // 2024-09-20, which is 10. Past deadlines are clamped to 0.
        var today = _timeProvider.GetUtcNow().Date;

        var daysToCure = (GetEndOfFollowingQuarter(evalCompletedDateUtc).Date - today).Days;

        return daysToCure >= 0 ? daysToCure : 0;
    }
    
    private DateTime GetLastDayOfQuarter(int year, int quarter)
    {
        if (quarter == 4) //Q4 - Ends on 12/31
        {
            // Q4 cannot use quarter*3+1, since that would be month 13, so it rolls to January 1 of
            // the next year.
            return new DateTime(year + 1, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(-1);
        }
		
        // For Q2, month 2*3+1 = 7, and July 1 minus 1 ms is June 30 23:59:59.999.
        return new DateTime(year, (quarter * 3) + 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(-1);
    }

    private int GetQuarter(DateTime date)
    {
        return GetQuarter(date.Month);
    }
    
    private int GetQuarter(DateTimeOffset date)
    {
        return GetQuarter(date.Month);
    }
    
    private int GetQuarter(int month)
    {
        // Ceiling of month/3 maps months 1 to 3 to quarter 1 and months 4 to 6 to quarter 2 (4/3 =
        // 1.33 rounds up to 2).
        return (int)Math.Ceiling(month / 3.0);
    }
}
