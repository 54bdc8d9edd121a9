/*
 * Splits an OrderBy string such as "Name descending" into column "Name" and direction
 * "descending"; with a single word, e.g. "Name", column and direction are both "Name", which sorts
 * ascending.
 */
namespace Lorneren.DealerEval.Application.Common.Models;

public record SortData
{
    public virtual string? OrderBy { get; set; }

    public string? SortByColumn
    {
        get { return sortBySplit.FirstOrDefault(); }
    }

    public string? SortByDirection
    {
        get { return sortBySplit.LastOrDefault(); }
    }

    private string[] sortBySplit
    {
        get { return OrderBy?.Split(" ", StringSplitOptions.RemoveEmptyEntries) ?? []; }
    }
}
