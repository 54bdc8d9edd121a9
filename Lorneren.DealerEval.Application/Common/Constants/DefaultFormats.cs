/*
 * Shared .NET custom format strings for dates and times; DateTime adds hours, minutes and an AM/PM
 * designator to DateOnly.
 */
using System;

namespace Lorneren.DealerEval.Application.Common.Constants
{
    public static class DefaultFormats
    {
        public const string DateOnly = "MMM d, yyyy";

        public const string DateTime = "MMM d, yyyy h:mm tt";

        public const string MonthDay = "MM/dd";

        public const string MonthDayYear = "MM/dd/yyyy";
    }
}
