/*
 * Small string helpers for display: truncation with an ellipsis, choosing between singular and
 * plural forms, two-letter initials, and capitalising the first character.
 */
namespace Lorneren.DealerEval.Application.Common.Extensions;

public static class StringExtensions
{
    public static string? Truncate(this string value, int truncateAfter = 100)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // Truncation adds "..." after the cut, so the result is three characters longer than
        // truncateAfter, e.g. "abcdef".Truncate(3) gives "abc...".
        if (value.Length > truncateAfter)
        {
            return value.Substring(0, truncateAfter) + "...";
        }

        return value;
    }
    
    public static string Pluralize(this string value, int count)
    {
        return value.Pluralize(value + "s", count);
    }

    public static string Pluralize(this string value, string pluralValue, int count)
    {
        // Only a count of exactly 1 is singular; 0 and negative counts take the plural, e.g.
        // "item".Pluralize(2) gives "items".
        return count.Equals(1) ? value : pluralValue;
    }

    public static string ToInitials(this string name)
    {
        try
        {
            if (String.IsNullOrEmpty(name))
            {
                return "?";
            }
            // A single pass turns each pair of spaces into one space, so three spaces still leave
            // an empty entry after the split.
            name = name.Replace("  ", " ");
            var nameArray = name.Split(' ');
            if (nameArray.Length >= 2)
            {
                return (nameArray[0].Substring(0, 1) + nameArray[1].Substring(0, 1)).ToUpper();
            }

            // "john smith" gives "JS" and "madonna" gives "MA"; a one-letter word or an empty
            // second entry makes Substring throw, and the catch then returns the name as it
            // stands.
            return nameArray[0].Substring(0, 2).ToUpper();
        }
        catch
        {
            return name;
        }
    }
    
    public static string FirstCharToUpper(this string input)
    {
        // String.Create writes the result buffer once, uppercasing only the first character with
        // invariant culture and copying the rest unchanged.
        return !string.IsNullOrEmpty(input)
            ? String.Create(input.Length, input, (chars, state) =>
            {
                chars[0] = char.ToUpperInvariant(state[0]);
                state.AsSpan(1).CopyTo(chars[1..]);
            })
            : string.Empty;
    }
}
