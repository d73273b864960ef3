using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TAP.Persistence.Plugin4Ef
{
    /// <summary>
    /// The entities of one type in a context: a query that can also add and remove.
    /// </summary>
    public interface IEntitySet<T> : IQueryable<T> where T : class
    {
        /// <summary>The entities this context tracks, loaded or added, none of them deleted.</summary>
        ICollection<T> Local { get; }

        T Add(T entity);

        T Remove(T entity);

        IQueryable<T> Include<TProperty>(Expression<Func<T, TProperty>> path);
    }
}
