/*
 * EF Core repository over one DbSet of the scoped ObroLinDbContext. Reads query the set, and
 * writes only stage changes on the shared tracker; they are committed when
 * IUnitOfWork.SaveChangesAsync runs on that same context. The one-parameter form fixes the key to
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

namespace Portals.ObroLin.Infrastructure.EntityFramework
{
    public class Repository<T, TKey> : IRepository<T, TKey> where T : class
    {
        protected readonly DbSet<T> Set;

        public Repository(ObroLinDbContext context)
        {
            Set = context.Set<T>();
        }

        public async Task<IList<T>> GetAllAsync(Expression<Func<T, bool>> predicate = null)
        {
            return await (predicate == null ? Set : Set.Where(predicate)).ToListAsync();
        }

        public Task<T> GetSingleOrDefaultAsync(Expression<Func<T, bool>> predicate)
        {
            // Throws when more than one row matches, and gives null when none does.
            return Set.SingleOrDefaultAsync(predicate);
        }

        public async Task<T> GetByIdAsync(TKey id)
        {
            return await Set.FindAsync(id);
        }

        public void Add(T entity) => Set.Add(entity);

        public void Update(T entity) => Set.Update(entity);

        public void Delete(T entity) => Set.Remove(entity);

        public void DeleteRange(IEnumerable<TKey> ids)
        {
            // Each id is looked up with Find, which is served from the tracker when the entity is
            // already loaded and otherwise runs one query per id.
            Set.RemoveRange(ids.Select(id => Set.Find(id)).Where(entity => entity != null).ToList());
        }
    }

    public class Repository<T> : Repository<T, Guid>, IRepository<T> where T : class
    {
        public Repository(ObroLinDbContext context) : base(context)
        {
        }
    }
}
