/*
 * Carries one page of results with overall counts; pages count from 1, so HasPrevious is false on
 * page 1.
 */
namespace Lorneren.DealerEval.Application.Data;

public class PagedResult<T>
{
   public IEnumerable<T> Items { get; init; }
   public int TotalRecords { get; init; }
   public int TotalPages { get; init; }
   public int PageNumber { get; init; }
   public bool HasPrevious => PageNumber > 1;
   public bool HasNext => PageNumber < TotalPages;
}
