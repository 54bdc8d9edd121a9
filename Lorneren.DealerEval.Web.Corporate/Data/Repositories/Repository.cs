/*
 * Gives one entity type's set in the server context a generic IRepository surface that the entity
 * repositories inherit, reusing Context and Set for their own queries. Most members are thin
 * wrappers over EF Core; writes through Add, AddRange or Remove only stage changes until a
 * SaveChangesAsync overload runs. Only the members marked Tracked, the soft delete and Find return
 * or touch tracked entities. Lookups by id go through WhereKey, which builds the key comparison
 * from the model so one method serves int and Guid keys.
 */
using System.Linq.Expressions;
using Lorneren.DealerEval.Application.Data.Repositories;
using Lorneren.DealerEval.Domain.Data.Server;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Lorneren.DealerEval.Web.Corporate.Data.Repositories;

/// <summary>
/// IRepository over the DbSet of <typeparamref name="TEntity"/> in <see cref="DealerEvalServerContext"/>.
/// Queries are not tracked unless the member says so (the context is set to NoTracking).
/// </summary>
public class Repository<TEntity>(DealerEvalServerContext context, TimeProvider timeProvider) : IRepository<TEntity>
    where TEntity : class
{
    /// <summary>
    /// Exposed to derived repositories so they can query other sets, such as the user accounts or
    /// list views.
    /// </summary>
    protected DealerEvalServerContext Context { get; } = context;

    protected DbSet<TEntity> Set => Context.Set<TEntity>();

    public IQueryable<TEntity> Items => Set;

    /// <summary>
    /// Passes the acting account id on to the context's own overload rather than the plain save.
    /// </summary>
    public Task SaveChangesAsync(int doneByUserAccountId, CancellationToken cancellationToken = default) =>
        Context.SaveChangesAsync(doneByUserAccountId, cancellationToken);

    public Task SaveChangesAsync(CancellationToken cancellationToken = default) => Context.SaveChangesAsync(cancellationToken);

    /// <summary>
    /// Stages the insert only; nothing is written until a save.
    /// </summary>
    public TEntity Add(TEntity item) => Set.Add(item).Entity;

    public void AddRange(IEnumerable<TEntity> items) => Set.AddRange(items);

    public Task AddRangeAsync(IEnumerable<TEntity> items, CancellationToken cancellationToken = default) =>
        Set.AddRangeAsync(items, cancellationToken);

    public IList<TEntity> Add(IList<TEntity> items)
    {
        Set.AddRange(items);
        return items;
    }

    public bool Exists(int id) => WhereKey(id).Any();

    public bool Exists(Expression<Func<TEntity, bool>> predicate) => Set.Any(predicate);

    public Task<bool> ExistsAsync(int id) => WhereKey(id).AnyAsync();

    public Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken) => WhereKey(id).AnyAsync(cancellationToken);

    public Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> predicate) => Set.AnyAsync(predicate);

    /// <summary>
    /// Returns null when nothing matches, despite the non-nullable return type.
    /// </summary>
    public TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate) => Set.FirstOrDefault(predicate);

    public Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) =>
        Set.FirstOrDefaultAsync(predicate, cancellationToken);

    public Task<TResult> FirstOrDefaultAsync<TResult>(
        Expression<Func<TEntity, bool>> expression,
        Expression<Func<TEntity, TResult>> projection,
        CancellationToken cancellationToken) =>
        Set.Where(expression).Select(projection).FirstOrDefaultAsync(cancellationToken);

    /// <summary>
    /// Projects to TResult? so no match gives null instead of default; e.g. for an int column the
    /// other overload would return 0.
    /// </summary>
    public Task<TResult?> FirstOrDefaultNullableAsync<TResult>(
        Expression<Func<TEntity, bool>> expression,
        Expression<Func<TEntity, TResult?>> projection,
        CancellationToken cancellationToken)
        where TResult : struct =>
        Set.Where(expression).Select(projection).FirstOrDefaultAsync(cancellationToken);

    public Task<TResult> GetByIdAsync<TResult>(int id, Expression<Func<TEntity, TResult>> projection, CancellationToken cancellationToken) =>
        WhereKey(id).Select(projection).FirstOrDefaultAsync(cancellationToken);

    public Task<TResult?> GetByIdNullableAsync<TResult>(int id, Expression<Func<TEntity, TResult?>> projection, CancellationToken cancellationToken)
        where TResult : struct =>
        WhereKey(id).Select(projection).FirstOrDefaultAsync(cancellationToken);

    public Task<TEntity?> FirstOrDefaultTrackedAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) =>
        Set.AsTracking().FirstOrDefaultAsync(predicate, cancellationToken);

    /// <summary>
    /// Find looks among entities already tracked by the context before querying the database.
    /// </summary>
    public TEntity? Get(int id) => Set.Find(id);

    /// <summary>
    /// The null-forgiving operator only hides the warning; the task can still yield null when no
    /// row has the id.
    /// </summary>
    public ValueTask<TEntity> GetAsync(int id) => Set.FindAsync(id)!;

    /// <summary>
    /// Hard delete that saves at once, so any other pending changes in the context are saved too.
    /// </summary>
    public async Task DeleteAsync(TEntity entity, CancellationToken cancellationToken)
    {
        Set.Remove(entity);
        await Context.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Soft delete: the row stays and only the deletion fields change.
    /// </summary>
    public async Task DeleteAsync<TDeleteable>(TDeleteable entity, int currentUserAccountId, CancellationToken cancellationToken)
        where TDeleteable : TEntity, ISoftDeletable
    {
        // A detached entity is attached as Unchanged first, so the field changes below are
        // detected and only those columns are updated.
        if (Context.Entry<TEntity>(entity).State == EntityState.Detached)
        {
            Set.Attach(entity);
        }

        entity.DeletedDateUtc = timeProvider.GetUtcNow().UtcDateTime;
        entity.DeletedByUserAccountId = currentUserAccountId;
        await Context.SaveChangesAsync(currentUserAccountId, cancellationToken);
    }

    public TEntity Remove(TEntity item) => Set.Remove(item).Entity;

    public TEntity Single(Expression<Func<TEntity, bool>> predicate) => Set.Single(predicate);

    /// <summary>
    /// Throws when no row or more than one row matches.
    /// </summary>
    public Task<TEntity> SingleTrackedAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) =>
        Set.AsTracking().SingleAsync(predicate, cancellationToken);

    public Task<TEntity> SingleAsync(Expression<Func<TEntity, bool>> predicate) => Set.SingleAsync(predicate);

    public IQueryable<TEntity> Where(Expression<Func<TEntity, bool>> predicate) => Set.Where(predicate);

    public Task<List<TEntity>> ToListAsync(Expression<Func<TEntity, bool>> predicate, CancellationToken cancellationToken) =>
        Set.Where(predicate).ToListAsync(cancellationToken);

    public Task<IDbContextTransaction> BeginTransactionAsync(CancellationToken token) => Context.Database.BeginTransactionAsync(token);

    // Rows whose (single-column) primary key equals id.
    private IQueryable<TEntity> WhereKey<TKey>(TKey id)
    {
        // Single() requires a one-column key; the null-forgiving operators assume the type is in
        // the model and has a key.
        var key = Context.Model.FindEntityType(typeof(TEntity))!.FindPrimaryKey()!.Properties.Single();
        var entity = Expression.Parameter(typeof(TEntity), "e");
        // Builds e => EF.Property<KeyType>(e, KeyName) == (KeyType)id; e.g. id 42 on an int key
        // NotificationId gives e => EF.Property<int>(e, "NotificationId") == 42, which EF
        // translates to SQL.
        var body = Expression.Equal(
            Expression.Call(typeof(EF), nameof(EF.Property), [key.ClrType], entity, Expression.Constant(key.Name)),
            Expression.Convert(Expression.Constant(id), key.ClrType));
        return Set.Where(Expression.Lambda<Func<TEntity, bool>>(body, entity));
    }
}
