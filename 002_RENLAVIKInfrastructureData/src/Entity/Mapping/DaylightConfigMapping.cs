/*
 * Maps DaylightConfig onto DAYLIGHTTIME in the given schema, translating its readable property
 * names into the table's shorter column names.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class DaylightConfigMapping : IModelCreating, ISoltetroComponent
    {
        public object Building(string schema)
        {
            OracleEntityConfiguration<DaylightConfig> mapping = new OracleEntityConfiguration<DaylightConfig>(schema);
            mapping.ToTable("DAYLIGHTTIME", schema);
            mapping.HasKey(t => t.Id);
            // No DatabaseGeneratedOption is set for DAYLIGHTTIMEID, unlike the code type and
            // district keys.
            mapping.Property(t => t.Id).HasColumnName("DAYLIGHTTIMEID");
            // Morning and afternoon times use the M_ and A_ prefixes, with ONDUTY for the start
            // time and OFFDUTY for the end time.
            mapping.Property(t => t.AfternoonBeginTime).HasColumnName("A_ONDUTY");
            mapping.Property(t => t.AfternoonEndTime).HasColumnName("A_OFFDUTY");
            mapping.Property(t => t.BeginDate).HasColumnName("MOMENT_BEGINDATE");
            mapping.Property(t => t.EndDate).HasColumnName("MOMENT_ENDDATE");
            mapping.Property(t => t.MorningBeginTime).HasColumnName("M_ONDUTY");
            mapping.Property(t => t.MorningEndTime).HasColumnName("M_OFFDUTY");
            mapping.Property(t => t.WorkHours).HasColumnName("WORKHOURS");
            return mapping;
        }
    }
}
