/*
 * Turns an IQueryable into a PagedResult. It counts all rows, optionally cuts out one page, runs
 * the query and, when given an AutoMapper mapper, maps the items. Every public overload funnels
 * into the private ToPagedResultNullableMapperAsync, and the SortAndPageData overloads just read
 * PageStart and PageSize. Paging happens only when both page values are set; otherwise all rows
 * come back as a single page.
 */
using AutoMapper;
using Lorneren.DealerEval.Application.Common.Models;
using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Application.Data;

public static class PagedResultExtensions
{
    /// <summary>
    /// Page numbers are zero-based, so page 2 of size 20 skips 40 rows and takes 20; a page size of
    /// 0 throws.
    /// </summary>
    public static IQueryable<T> Page<T>(this IQueryable<T> query, int pageNumZeroStart, int pageSize)
    {
        if (pageSize == 0)
        {
            throw new ArgumentOutOfRangeException(nameof(pageSize), "pageSize cannot be zero.");
        }

        if (pageNumZeroStart != 0)
        {
            query = query.Skip(pageNumZeroStart * pageSize);
        }
        
        return query.Take(pageSize);
    }
   
    public static async Task<PagedResult<TSource>> ToPagedResultAsync<TSource>(
        this IQueryable<TSource> query,
        SortAndPageData pageData,
        CancellationToken cancellationToken = default
    )
    {
        return await query.ToPagedResultAsync(pageData.PageStart, pageData.PageSize, cancellationToken);
    }
    
    public static async Task<PagedResult<TSource>> ToPagedResultAsync<TSource>(
        this IQueryable<TSource> query,
        int? pageNumZeroStart,
        int? pageSize,
        CancellationToken cancellationToken = default)
    {
        return await query.ToPagedResultNullableMapperAsync<TSource, TSource>(pageNumZeroStart, pageSize, null, cancellationToken);
    }

    public static async Task<PagedResult<TDestination>> ToPagedResultAsync<TSource, TDestination>(
        this IQueryable<TSource> query,
        SortAndPageData pageData,
        IMapper? mapper,
        CancellationToken cancellationToken = default
    )
    {
        return await query.ToPagedResultAsync<TSource, TDestination>(pageData.PageStart, pageData.PageSize, mapper, cancellationToken);
    }
    
    public static async Task<PagedResult<TDestination>> ToPagedResultAsync<TSource, TDestination>(
        this IQueryable<TSource> query,
        int? pageNumZeroStart,
        int? pageSize,
        IMapper? mapper,
        CancellationToken cancellationToken = default)
    {
        return await query.ToPagedResultNullableMapperAsync<TSource, TDestination>(pageNumZeroStart, pageSize, mapper, cancellationToken);
    }

    private static async Task<PagedResult<TDestination>> ToPagedResultNullableMapperAsync<TSource, TDestination>(
        this IQueryable<TSource> query,
        int? pageNumZeroStart,
        int? pageSize,
        IMapper? mapper,
        CancellationToken cancellationToken = default)
    {
        // Without a mapper, the raw result list is cast straight to the destination type, so the
        // two types must match.
        if (mapper == null && typeof(TSource) != typeof(TDestination))
        {
            throw new ArgumentException("TDestination must match TSource if no mapper is provided");
        }
        
        bool isPaged = pageNumZeroStart != null && pageSize != null;
        
        // The count runs on the unpaged query, so TotalRecords is the full total; counting and
        // fetching are two separate queries.
        var count = await query.CountAsync(cancellationToken);
        if (isPaged)
        {
            query = query.Page(pageNumZeroStart!.Value, pageSize!.Value);
        }
        
        var results = await query.ToListAsync(cancellationToken);
        
        // For example, 45 rows with page size 20 gives ceiling(2.25) = 3 pages; an unpaged result
        // always reports 1 page, even with no rows.
        decimal totalPages = isPaged ? Math.Ceiling((decimal)count / (decimal)pageSize!.Value) : 1;
        
        return new PagedResult<TDestination>
        {
            Items = mapper == null ? (IEnumerable<TDestination>)(object)results : mapper.Map<List<TDestination>>(results),
            PageNumber = isPaged ? pageNumZeroStart!.Value + 1 : 1,
            TotalRecords = count,
            TotalPages = (int) totalPages,
        };
    }
}
