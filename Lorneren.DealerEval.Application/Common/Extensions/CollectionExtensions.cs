/*
 * Joins any sequence into one comma-separated string with no spaces, e.g. [1,2,3] gives "1,2,3".
 */
namespace Lorneren.DealerEval.Application.Common.Extensions;

public static class CollectionExtensions
{
    public static string ToCsv<T>(this IEnumerable<T>? values)
    {
        return string.Join(',', values);
    }
}
