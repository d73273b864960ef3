using System.Data.Entity.ModelConfiguration;

namespace TAP.Persistence.Plugin4Ef
{
    /// <summary>
    /// The mapping of one entity under the database schema it is built for.
    /// </summary>
    public class OracleEntityConfiguration<T> : EntityTypeConfiguration<T> where T : class
    {
        public OracleEntityConfiguration(string schema)
        {
            Schema = schema;
        }

        public string Schema { get; private set; }
    }
}
