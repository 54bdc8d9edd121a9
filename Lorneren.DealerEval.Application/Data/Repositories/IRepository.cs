/*
 * Declares the generic data-access contract that feature code uses for any entity class. It covers
 * querying through Items or predicate helpers, projecting matched rows, adding, removing and
 * deleting entities, saving, and opening transactions. Saving is a separate member from Add,
 * Remove and the delete methods. BeginTransactionAsync hands the caller an EF Core transaction to
 * commit and dispose.
 */
using System.Linq.Expressions;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using Microsoft.EntityFrameworkCore.Storage;

namespace Lorneren.DealerEval.Application.Data.Repositories;

public interface IRepository<TEntity> where TEntity : class
{
    #region Methods

    /// <summary>
    /// Passes the acting user account id along with the save, which the other overload does not.
    /// </summary>
    Task SaveChangesAsync(int doneByUserAccountId, CancellationToken cancellationToken = default);
    Task SaveChangesAsync(CancellationToken cancellationToken = default);

    #endregion

    #region Properties

    IQueryable<TEntity> Items { get; }

    #endregion

    TEntity Add(TEntity item);

    void AddRange(IEnumerable<TEntity> items);
    Task AddRangeAsync(IEnumerable<TEntity> items, CancellationToken cancellationToken = default);

    IList<TEntity> Add(IList<TEntity> items);

    bool Exists(int id);

    bool Exists(Expression<Func<TEntity, bool>> predicate);

    Task<bool> ExistsAsync(int id);

    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);

    Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> predicate);

    TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate);

    Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken);

    /// <summary>
    /// The projection selects what is returned, so callers can get a single column or shape instead
    /// of the whole entity.
    /// </summary>
    Task<TResult> FirstOrDefaultAsync<TResult>(
        Expression<Func<TEntity, bool>> expression,
        Expression<Func<TEntity, TResult>> projection,
        CancellationToken cancellationToken);

    /// <summary>
    /// The struct constraint makes TResult? a real Nullable&lt;T&gt;, so the result can be null
    /// rather than a default such as 0.
    /// </summary>
    Task<TResult?> FirstOrDefaultNullableAsync<TResult>(
        Expression<Func<TEntity, bool>> expression,
        Expression<Func<TEntity, TResult?>> projection,
        CancellationToken cancellationToken)
        where TResult : struct;

    Task<TResult> GetByIdAsync<TResult>(
        int id,
        Expression<Func<TEntity, TResult>> projection,
        CancellationToken cancellationToken);

    Task<TResult?> GetByIdNullableAsync<TResult>(
        int id,
        Expression<Func<TEntity, TResult?>> projection,
        CancellationToken cancellationToken)
        where TResult : struct;

    /// <summary>
    /// Unlike FirstOrDefaultAsync above, the return type is declared nullable.
    /// </summary>
    Task<TEntity?> FirstOrDefaultTrackedAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken);

    TEntity? Get(int id);

    ValueTask<TEntity> GetAsync(int id);

    Task DeleteAsync(TEntity entity, CancellationToken cancellationToken);

    /// <summary>
    /// Soft-delete overload, limited to ISoftDeletable entities and taking the current user account
    /// id.
    /// </summary>
    Task DeleteAsync<TDeleteable>(TDeleteable entity, int currentUserAccountId, CancellationToken cancellationToken)
        where TDeleteable : TEntity, ISoftDeletable;

    TEntity Remove(TEntity item);

    TEntity Single(Expression<Func<TEntity, bool>> predicate);

    Task<TEntity> SingleTrackedAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken);
    
    Task<TEntity> SingleAsync(Expression<Func<TEntity, bool>> predicate);

    /// <summary>
    /// Returns IQueryable, so callers can keep composing the query before it runs.
    /// </summary>
    IQueryable<TEntity> Where(Expression<Func<TEntity, bool>> predicate);

    Task<List<TEntity>> ToListAsync(Expression<Func<TEntity, bool>> predicate,
        CancellationToken cancellationToken);

    Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken token);
}
