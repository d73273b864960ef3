/*
 * Runs one Entity Framework context over a database named by its connection string: the model
 * comes from IModelCreating parts, and entity reads and writes go through the context's DbSets.
 * Add, Save and Del each call SaveChanges at once, so any other pending change in the context is
 * written along with them. The raw SQL methods (SqlQuery, GetScalar and the sequence methods)
 * share Execute, which runs commands on the context's own connection and current transaction and
 * binds positional arguments to :name tokens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility;

namespace TAP.Persistence
{
    /// <summary>
    /// The Entity Framework context behind IEfContext. Its model is made of every IModelCreating
    /// part the component discovery finds; the provider and database come from the connection
    /// string of the given name.
    /// </summary>
    internal class EfContext : DbContext, IEfContext
    {
        /// <summary>
        /// Matches a colon and an identifier that does not follow a colon or a word character; in
        /// "A = :id AND T = '12:30'" only ":id" matches. The match keeps its colon.
        /// </summary>
        private static readonly Regex ParameterToken = new Regex(@"(?<![:\w]):([A-Za-z_]\w*)");

        private readonly string _schema;

        static EfContext()
        {
            // The schema is created by its SQL file, never by Entity Framework.
            Database.SetInitializer<EfContext>(null);
        }

        public EfContext(string connectionName, string schema)
            : base("name=" + connectionName)
        {
            _schema = schema;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var registrar = modelBuilder.Configurations;
            // The registrar's generic Add overloads, one taking EntityTypeConfiguration<T> and one
            // ComplexTypeConfiguration<T>, which are matched against each configuration's type
            // below.
            var add = registrar.GetType().GetMethods().Where(m => m.Name == "Add" && m.IsGenericMethodDefinition).ToList();
            foreach (var part in ComponentFactory.GetAll<IModelCreating>())
            {
                // The configuration is an EntityTypeConfiguration<T> or ComplexTypeConfiguration<T>;
                // the registrar's Add of the same kind takes it.
                var configuration = part.Building(_schema);
                foreach (var method in add)
                {
                    var kind = method.GetParameters()[0].ParameterType.GetGenericTypeDefinition();
                    // Walks up the base chain so a subclass is still matched;
                    // OracleEntityConfiguration<Order> reaches EntityTypeConfiguration<Order>, and
                    // Add<Order> is invoked. A configuration that matches neither kind is skipped
                    // without an error.
                    for (var type = configuration.GetType(); type != null; type = type.BaseType)
                    {
                        if (type.IsGenericType && type.GetGenericTypeDefinition() == kind)
                        {
                            method.MakeGenericMethod(type.GetGenericArguments()).Invoke(registrar, new[] { configuration });
                        }
                    }
                }
            }
        }

        public new IEntitySet<T> List<T>() where T : class
        {
            return new EntitySet<T>(Set<T>());
        }

        public IQueryable<T> List<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            return Set<T>().Where(predicate);
        }

        public T Get<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            // Runs a query on the database at once and does not look at entities added but not yet
            // saved.
            return Set<T>().FirstOrDefault(predicate);
        }

        public void Add<T>(T entity) where T : class
        {
            Set<T>().Add(entity);
            SaveChanges();
        }

        public void Save<T>(T entity) where T : class
        {
            // An entity this context already tracks keeps its state, and SaveChanges writes only
            // what it detects as changed.
            var entry = Entry(entity);
            if (entry.State == EntityState.Detached)
            {
                Set<T>().Attach(entity);
                // Attach marks the entity Unchanged; setting it to Modified makes the UPDATE write
                // every mapped column. Attach throws if another instance with the same key is
                // already tracked.
                entry.State = EntityState.Modified;
            }
            SaveChanges();
        }

        public void Del<T>(T entity) where T : class
        {
            // Entity Framework throws here if the entity is not tracked by this context.
            Set<T>().Remove(entity);
            SaveChanges();
        }

        public IEnumerable<T> SqlQuery<T>(string sql, params object[] parameters)
        {
            return Execute(sql, parameters, command =>
            {
                // All rows are read into a list before returning, because Execute closes a
                // connection it opened as soon as this delegate ends.
                using (var reader = command.ExecuteReader())
                {
                    var list = new List<T>();
                    // Built once from the reader's columns, then applied to each row.
                    var fill = RowReader.For<T>(reader);
                    while (reader.Read())
                    {
                        list.Add(fill(reader));
                    }
                    return list;
                }
            });
        }

        public T GetScalar<T>(string sql, params object[] parameters)
        {
            // No rows gives null from ExecuteScalar, and a null column gives DBNull; either way
            // the result is default(T).
            return Execute(sql, parameters, command => Cast.To<T>(command.ExecuteScalar()));
        }

        public string GetSeqNextVal(string sequenceName)
        {
            // found is the number of rows updated; 0 means no row has this name. For a row at 41,
            // the update makes it 42 and the select below returns "42".
            var found = Execute(SequenceSql.Advance, new object[] { sequenceName }, command => command.ExecuteNonQuery());
            if (found != 1)
            {
                throw new InvalidOperationException("Unknown sequence " + sequenceName);
            }
            return GetScalar<long>(SequenceSql.Current, sequenceName).ToString();
        }

        public string GetSeqNextVal<T>() where T : class
        {
            // Reads the public static TableName field of T, so "ORDERS" gives "S_ORDERS". If T has
            // no such field, GetField returns null and the call throws NullReferenceException.
            return GetSeqNextVal("S_" + typeof(T).GetField("TableName").GetValue(null));
        }

        /// <summary>
        /// Runs the SQL on this context's connection and transaction, binding positional
        /// arguments to the distinct :name tokens in the order they first appear.
        /// </summary>
        private TResult Execute<TResult>(string sql, object[] parameters, Func<DbCommand, TResult> run)
        {
            var connection = Database.Connection;
            // Only a connection opened here is closed in finally, so a connection held open by the
            // caller or a transaction stays open.
            var opened = connection.State != ConnectionState.Open;
            if (opened)
            {
                connection.Open();
            }
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    // Commands on a connection in a transaction must be enlisted in it, or they
                    // run outside it.
                    if (Database.CurrentTransaction != null)
                    {
                        command.Transaction = Database.CurrentTransaction.UnderlyingTransaction;
                    }
                    // Arguments bind by position to the distinct tokens in order of first
                    // appearance: ":a … :b … :a" takes two arguments, one for :a and one for :b.
                    // Passing more arguments than there are tokens throws
                    // ArgumentOutOfRangeException. A DbParameter argument is added as it is but
                    // still uses up its position.
                    var names = ParameterToken.Matches(sql).Cast<Match>().Select(m => m.Value).Distinct().ToList();
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        var parameter = parameters[i] as DbParameter ?? command.CreateParameter(names[i], parameters[i]);
                        command.Parameters.Add(parameter);
                    }
                    return run(command);
                }
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }
    }
}
