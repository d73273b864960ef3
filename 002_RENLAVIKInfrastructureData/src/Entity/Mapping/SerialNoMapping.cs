/*
 * Maps SerialNo onto SERIALNO in the given schema; each column name spelled out here matches its
 * property name in upper case.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class SerialNoMapping : IModelCreating, ISoltetroComponent
    {
        public object Building(string schema)
        {
            // This mapping sets no lengths, required flags or key generation option; only the
            // table, key and column names are configured.
            OracleEntityConfiguration<SerialNo> tableInstance = new OracleEntityConfiguration<SerialNo>(schema);
            tableInstance.ToTable("SERIALNO", schema);
            tableInstance.HasKey(t => t.Id);
            tableInstance.Property(t => t.BasicCode).HasColumnName("BASICCODE");
            tableInstance.Property(t => t.CurrentValue).HasColumnName("CURRENTVALUE");
            tableInstance.Property(t => t.Id).HasColumnName("ID");
            // MAXVALUE and MINVALUE are mapped like any other column, and nothing in this mapping
            // ties CurrentValue to the range between them.
            tableInstance.Property(t => t.MaxValue).HasColumnName("MAXVALUE");
            tableInstance.Property(t => t.MinValue).HasColumnName("MINVALUE");
            tableInstance.Property(t => t.SerialLength).HasColumnName("SERIALLENGTH");
            tableInstance.Property(t => t.StepLength).HasColumnName("STEPLENGTH");
            tableInstance.Property(t => t.Target).HasColumnName("TARGET");
            tableInstance.Property(t => t.TargetName).HasColumnName("TARGETNAME");
            return tableInstance;
        }
    }
}
