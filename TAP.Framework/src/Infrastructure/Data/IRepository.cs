using System;
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Domain;
using TAP.Persistence;

namespace TAP.Infrastructure.Data
{
    /// <summary>
    /// The entities of one type, read and written through a unit of work.
    /// </summary>
    public interface IRepository<T, TId> where T : class, IEntity<TId>
    {
        IUnitOfWork UnitOfWork { get; }

        IQueryable<T> Find(Expression<Func<T, bool>> predicate);

        /// <summary>The entity with this key, or null.</summary>
        T Get(TId id);

        void Add(T entity);

        void Remove(T entity);

        /// <summary>Marks an entity as changed; the unit of work's commit writes it.</summary>
        void Update(T entity);
    }

    /// <summary>
    /// One context shared by the repositories of a service; Commit saves what they changed.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        IEfContext Context { get; }

        void Commit();
    }
}
