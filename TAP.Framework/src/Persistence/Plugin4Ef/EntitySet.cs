/*
 * Wraps a DbSet so callers get its queries, its tracked entities and its add and remove without
 * seeing Entity Framework types. Add and Remove only change tracking states; nothing reaches the
 * database until the context saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace TAP.Persistence.Plugin4Ef
{
    /// <summary>
    /// IEntitySet over an Entity Framework DbSet; queries built on it are the DbSet's own.
    /// </summary>
    internal class EntitySet<T> : IEntitySet<T> where T : class
    {
        private readonly DbSet<T> _set;

        public EntitySet(DbSet<T> set)
        {
            _set = set;
        }

        public ICollection<T> Local
        {
            // DbSet.Local holds the entities in Added, Unchanged or Modified state.
            get { return _set.Local; }
        }

        public T Add(T entity)
        {
            return _set.Add(entity);
        }

        public T Remove(T entity)
        {
            return _set.Remove(entity);
        }

        public IQueryable<T> Include<TProperty>(Expression<Func<T, TProperty>> path)
        {
            return _set.Include(path);
        }

        /// <summary>Lets Entity Framework's Include(string) extension reach the DbSet.</summary>
        public IQueryable<T> Include(string path)
        {
            return _set.Include(path);
        }

        public Expression Expression
        {
            // Expression and Provider come from the DbSet, so LINQ operators applied to this set
            // build Entity Framework queries that are translated to SQL.
            get { return ((IQueryable<T>)_set).Expression; }
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return ((IQueryable<T>)_set).Provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration runs the query against the database.
            return ((IEnumerable<T>)_set).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
