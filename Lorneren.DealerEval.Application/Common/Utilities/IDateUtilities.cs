/*
 * Date calculations over fiscal years, quarters, months and calendar years. Methods with a
 * parameter take a UTC date, while the Current members take no input date. GetDaysToCure returns a
 * day count derived from an evaluation's completion date.
 */
using System;

namespace Lorneren.DealerEval.Application.Common.Utilities;
public interface IDateUtilities
{
    DateTime GetEndOfFollowingQuarter(DateTime initialDateUtc);

    DateTime GetFirstDayOfFiscalYear(DateTime dateUtc);

    DateTime GetLastDayOfFiscalYear(DateTime dateUtc);

    DateTime GetFirstDayOfCurrentFiscalYear();

    DateTime GetLastDayOfCurrentFiscalYear();

    DateTime GetFirstDayOfCurrentQuarter();

    DateTime GetFirstDayOfCurrentMonth();

    DateTime GetFirstSecondOfCurrentYear();

    DateTime GetLastSecondOfCurrentYear();

    int GetDaysToCure(DateTime evalCompletedDateUtc);
}
