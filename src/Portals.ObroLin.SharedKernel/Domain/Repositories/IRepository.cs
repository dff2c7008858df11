/*
 * Persistence contracts for domain code: a repository per entity type keyed by TKey, with Guid in
 * the one-parameter form, and a unit of work whose SaveChangesAsync commits what the repositories
 * stage.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Portals.ObroLin.SharedKernel.Domain.Repositories
{
    public interface IRepository<T, TKey> where T : class
    {
        Task<IList<T>> GetAllAsync(Expression<Func<T, bool>> predicate = null);

        Task<T> GetSingleOrDefaultAsync(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Null when no row has the id.
        /// </summary>
        Task<T> GetByIdAsync(TKey id);

        void Add(T entity);

        void Update(T entity);

        void Delete(T entity);

        /// <summary>
        /// Ids with no row are skipped.
        /// </summary>
        void DeleteRange(IEnumerable<TKey> ids);
    }

    public interface IRepository<T> : IRepository<T, Guid> where T : class
    {
    }

    public interface IUnitOfWork
    {
        Task<int> SaveChangesAsync();
    }
}
