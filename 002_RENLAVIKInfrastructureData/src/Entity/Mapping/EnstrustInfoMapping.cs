/*
 * Builds the table and column mapping for EntrustInfo in the given schema: the ENTRUSTINFO table,
 * Id as the key, and each listed property tied to its upper-case column name. Building only sets
 * up and returns the configuration and keeps no state between calls.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    /// <summary>
    /// 委托信息表-映射
    /// </summary>
    public class EnstrustInfoMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        ///  构建
        /// </summary>
        /// <param name="schema"></param>
        /// <returns></returns>
        public object Building(string schema)
        {
            // The same schema goes both to the configuration and to ToTable below, so the two
            // always agree.
            var emc = new OracleEntityConfiguration<EntrustInfo>(schema);
            emc.ToTable("ENTRUSTINFO", schema);
            emc.HasKey(t => t.Id);
            emc.Property(t => t.Id).HasColumnName("ID");
            emc.Property(t => t.Status).HasColumnName("STATUS");
            emc.Property(t => t.OpUserId).HasColumnName("OPUSERID");
            emc.Property(t => t.FromUserId).HasColumnName("FROMUSERID");
            emc.Property(t => t.ToUserId).HasColumnName("TOUSERID");
            emc.Property(t => t.StartDate).HasColumnName("STARTDATE");
            emc.Property(t => t.EndDate).HasColumnName("ENDDATE");
            emc.Property(t => t.FromPersonId).HasColumnName("FROMPERSONID");
            emc.Property(t => t.ToPersonId).HasColumnName("TOPERSONID");
            // Returned typed as object; a property of EntrustInfo not named above gets no explicit
            // column name from this method.
            return emc;
        }
    }
}
