/*
 * Converts between nullable DateOnly values and text for MudBlazor inputs; the constructor
 * installs the two private methods as the converter's set and get functions, and formatting uses
 * the inherited Format.
 */
using MudBlazor;

namespace Lorneren.DealerEval.Web.Corporate.Client.Shared.Converters
{
    public class DateOnlyConverter: Converter<DateOnly?>
    {
        public DateOnlyConverter()
        {
            SetFunc = DateOnlyToString;
            GetFunc = StringToDateOnly;
        }

        private DateOnly? StringToDateOnly(string value)
        {
            // Text that cannot be parsed, including empty or null text, yields null rather than an
            // error.
            if (DateOnly.TryParse(value, out var d))
            {
                return d;
            }
            return null;
        }

        private string DateOnlyToString(DateOnly? value)
        {
            if (value is null)
            {
                return null;
            }
            return value.Value.ToString(Format);
        }
    }

}
