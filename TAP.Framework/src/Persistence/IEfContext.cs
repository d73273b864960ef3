using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TAP.Persistence.Plugin4Ef;

namespace TAP.Persistence
{
    /// <summary>
    /// A unit of work on one database: entity sets, single-entity writes and raw SQL.
    /// </summary>
    public interface IEfContext : IDisposable
    {
        /// <summary>The set of all entities of type T.</summary>
        IEntitySet<T> List<T>() where T : class;

        /// <summary>The entities of type T that match the predicate.</summary>
        IQueryable<T> List<T>(Expression<Func<T, bool>> predicate) where T : class;

        /// <summary>The first entity that matches the predicate, or null.</summary>
        T Get<T>(Expression<Func<T, bool>> predicate) where T : class;

        /// <summary>Adds the entity and saves.</summary>
        void Add<T>(T entity) where T : class;

        /// <summary>Saves the entity; an entity this context does not track is attached as modified.</summary>
        void Save<T>(T entity) where T : class;

        /// <summary>Deletes the entity and saves.</summary>
        void Del<T>(T entity) where T : class;

        int SaveChanges();

        /// <summary>
        /// Runs raw SQL; the columns fill the properties of the same name. Positional arguments
        /// bind to the distinct :name tokens in the order they first appear.
        /// </summary>
        IEnumerable<T> SqlQuery<T>(string sql, params object[] parameters);

        /// <summary>The first column of the first row of the raw SQL.</summary>
        T GetScalar<T>(string sql, params object[] parameters);

        /// <summary>Advances the named sequence and returns its new value.</summary>
        string GetSeqNextVal(string sequenceName);

        /// <summary>Advances the sequence of T's table, named S_ + table name.</summary>
        string GetSeqNextVal<T>() where T : class;
    }

    /// <summary>
    /// Creates contexts on the default database.
    /// </summary>
    public interface IEFContextFactory
    {
        IEfContext CreateContext();
    }

    /// <summary>
    /// A part of the model: returns the EntityTypeConfiguration of one entity.
    /// </summary>
    public interface IModelCreating
    {
        object Building(string schema);
    }
}
