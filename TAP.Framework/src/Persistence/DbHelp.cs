/*
 * Runs ADO.NET commands on one connection made from a connection-string entry. The connection
 * opens on the first command and stays open until Dispose. CreateParameter builds parameters of
 * the command's own provider and sends null as DBNull.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace TAP.Persistence
{
    /// <summary>
    /// Plain ADO.NET on one connection, for commands outside Entity Framework.
    /// </summary>
    public class DbHelp : IDisposable
    {
        private readonly DbConnection _connection;

        public DbHelp(ConnectionStringSettings settings)
        {
            // The factory comes from the entry's ProviderName, so the connection and its commands
            // are of that provider's types.
            _connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection();
            _connection.ConnectionString = settings.ConnectionString;
        }

        /// <summary>
        /// The parameters callback receives the command so it can build provider parameters with
        /// CreateParameter; passing null adds none. The method returns the count from
        /// ExecuteNonQuery.
        /// </summary>
        public int ExecuteNonQuery(string commandText, Func<DbCommand, DbParameter[]> parameters, CommandType commandType = CommandType.Text)
        {
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = commandText;
                command.CommandType = commandType;
                if (parameters != null)
                {
                    command.Parameters.AddRange(parameters(command));
                }
                return command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }

    public static class DbCommandExtensions
    {
        /// <summary>A parameter of this command's provider with the given name and value.</summary>
        public static DbParameter CreateParameter(this DbCommand command, string name, object value)
        {
            // Calls the command's own CreateParameter instance method, since instance methods take
            // precedence over this extension, so it does not recurse.
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value is passed as DBNull.Value, the ADO.NET form of SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }
    }
}
