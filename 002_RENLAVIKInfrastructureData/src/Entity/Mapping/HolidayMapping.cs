/*
 * Maps Holiday onto the HOLIDAYS table in the given schema, with the DateTime key stored in a
 * column named HOLIDAY instead of ID.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    /// <summary>
    /// 节假日-映射
    /// </summary>
    public class HolidayMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        ///  构建
        /// </summary>
        /// <param name="schema"></param>
        /// <returns></returns>
        public object Building(string schema)
        {
            var emc = new OracleEntityConfiguration<Holiday>(schema);
            // The table name is written out again here instead of using Holiday.TableName, so
            // changing one does not change the other.
            emc.ToTable("HOLIDAYS", schema);
            emc.HasKey(t => t.Id);
            emc.Property(t => t.Id).HasColumnName("HOLIDAY");
            emc.Property(t => t.DayKind).HasColumnName("DAYKIND");
            return emc;
        }
    }
}
