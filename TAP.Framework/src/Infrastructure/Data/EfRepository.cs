using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Domain;
using TAP.Persistence;

namespace TAP.Infrastructure.Data
{
    /// <summary>
    /// The unit of work on one Entity Framework context. The container gives one per resolve, so
    /// the repositories and the unit of work a service receives share it.
    /// </summary>
    public class EfUnitOfWork : IUnitOfWork
    {
        public EfUnitOfWork(IEFContextFactory factory)
        {
            Context = factory.CreateContext();
        }

        public IEfContext Context { get; private set; }

        public void Commit()
        {
            Context.SaveChanges();
        }

        public void Dispose()
        {
            Context.Dispose();
        }
    }

    /// <summary>
    /// A repository on its unit of work's context.
    /// </summary>
    public class EfRepository<T, TId> : IRepository<T, TId> where T : class, IEntity<TId>
    {
        public EfRepository(IUnitOfWork unitOfWork)
        {
            UnitOfWork = unitOfWork;
        }

        public IUnitOfWork UnitOfWork { get; private set; }

        public IQueryable<T> Find(Expression<Func<T, bool>> predicate)
        {
            return UnitOfWork.Context.List<T>().Where(predicate);
        }

        public T Get(TId id)
        {
            var x = Expression.Parameter(typeof(T), "x");
            var byId = Expression.Lambda<Func<T, bool>>(
                Expression.Equal(Expression.Property(x, "Id"), Expression.Constant(id, typeof(TId))), x);
            return UnitOfWork.Context.Get(byId);
        }

        public void Add(T entity)
        {
            UnitOfWork.Context.List<T>().Add(entity);
        }

        public void Remove(T entity)
        {
            UnitOfWork.Context.List<T>().Remove(entity);
        }

        public void Update(T entity)
        {
            var entry = ((DbContext)UnitOfWork.Context).Entry(entity);
            if (entry.State == EntityState.Detached)
            {
                entry.State = EntityState.Modified;
            }
        }
    }
}
