/*
 * Maps PhraseInfo onto the PHRASEINFO table in the given schema, keyed on Id, with each of the
 * entity's six properties tied to its upper-case column name; unlike the other mappings shown,
 * this class is internal.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    /// <summary>
    /// 常用语模型-映射
    /// </summary>
    internal class PhraseInfoMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        ///  构建
        /// </summary>
        /// <param name="schema"></param>
        /// <returns></returns>
        public object Building(string schema)
        {
            var emc = new OracleEntityConfiguration<PhraseInfo>(schema);
            emc.ToTable("PHRASEINFO", schema);
            emc.HasKey(t => t.Id);
            emc.Property(t => t.Id).HasColumnName("ID");
            emc.Property(t => t.UserId).HasColumnName("USERID");
            // Type is a short on the entity, so values read from the TYPE column have to fit that
            // range.
            emc.Property(t => t.Type).HasColumnName("TYPE");
            emc.Property(t => t.Content).HasColumnName("CONTENT");
            emc.Property(t => t.UserName).HasColumnName("USERNAME");
            emc.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            return emc;
        }
    }
}
