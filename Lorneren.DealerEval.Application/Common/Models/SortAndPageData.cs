/*
 * Adds optional paging to sort data; PageStart is a zero-based page index.
 */
namespace Lorneren.DealerEval.Application.Common.Models;

public record SortAndPageData : SortData
{
    public int? PageSize { get; set; }
    public int? PageStart { get; set; }
}
