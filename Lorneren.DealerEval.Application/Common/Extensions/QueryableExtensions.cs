/*
 * Applies client-chosen sorting to EF-style queries and then hands them to paging. SortData
 * supplies a column label and a direction. The column label is resolved to a key selector through
 * ISortOn.GetSort on a type that lists its sorts as static fields. The combined method sorts first
 * and pages second, with the destination DTO type serving as that sort list.
 */
using Lorneren.DealerEval.Application.Common.Interfaces;
using Lorneren.DealerEval.Application.Common.Models;
using Lorneren.DealerEval.Application.Data;
using AutoMapper;
using System.Linq.Expressions;

namespace Lorneren.DealerEval.Application.Common.Extensions
{
    public static class QueryableExtensions
    {
        public static IOrderedQueryable<TEntity> ApplySortBy<TEntity>(
            this IQueryable<TEntity> items,
            SortData sortData,
            Expression<Func<TEntity, object>> orderBy)
        {
            // The direction is matched case-insensitively against "descending"; null, "ascending"
            // or any other word sorts ascending.
            return sortData.SortByDirection?.ToLower() == "descending"
                ? items.OrderByDescending(orderBy)
                : items.OrderBy(orderBy);
        }

        public static IQueryable<TEntity> ApplySortBy<TEntity, TSortsOn>(this IQueryable<TEntity> items, SortData sortData)
            where TEntity : class
            where TSortsOn : ISortOn<TEntity>
        {
            // A blank column or the word "none" in any casing leaves the query unsorted; otherwise
            // an unknown label makes GetSort throw ArgumentException.
            if (string.IsNullOrWhiteSpace(sortData.SortByColumn) || sortData.SortByColumn.ToLower() == "none")
            {
                return items;
            }

            var sort = ISortOn<TEntity>.GetSort<TSortsOn>(sortData.SortByColumn);
            return items.ApplySortBy(sortData, sort.KeySelector);
        }

        public static Task<PagedResult<TDestination>> ToSortedAndPagedResultAsync<TSource, TDestination>(
            this IQueryable<TSource> query,
            SortAndPageData pageData,
            IMapper mapper,
            CancellationToken cancellationToken = default)
            where TSource : class
            where TDestination : ISortOn<TSource>
        {
            // The sort has to be applied before paging, so that Skip and Take run over a stable
            // order.
            return query
                .ApplySortBy<TSource, TDestination>(pageData)
                .ToPagedResultAsync<TSource, TDestination>(pageData, mapper, cancellationToken);
        }
    }
}
