// Stands in for the FluentCommand package (not served here): only the string.HasValue() extension
// that ClaimsPrincipalExtensions in the Application project calls.
namespace FluentCommand.Extensions;

public static class StringExtensions
{
    public static bool HasValue(this string? value) => !string.IsNullOrEmpty(value);
}
