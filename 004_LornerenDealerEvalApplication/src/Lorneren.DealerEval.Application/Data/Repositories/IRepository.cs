using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Lorneren.DealerEval.Application.Data.Repositories
{
    public interface IRepository<TEntity> where TEntity : class
    {
        IQueryable<TEntity> Items { get; }

        Task<TResult> FirstOrDefaultAsync<TResult>(
            Expression<Func<TEntity, bool>> expression,
            Expression<Func<TEntity, TResult>> projection,
            CancellationToken cancellationToken);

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
    }
}
