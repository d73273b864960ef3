/*
 * Maps VersionInfo onto the VERSIONINFO table in the given schema, with Id as the key and sixteen
 * properties each tied to an upper-case column of the same name. The configuration is created,
 * filled and returned in one call with no shared state.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    /// <summary>
    /// 版本信息表-映射
    /// </summary>
    public class VersionInfoMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        ///  构建
        /// </summary>
        /// <param name="schema"></param>
        /// <returns></returns>
        public object Building(string schema)
        {
            var emc = new OracleEntityConfiguration<VersionInfo>(schema);
            emc.ToTable("VERSIONINFO", schema);
            emc.HasKey(t => t.Id);
            emc.Property(t => t.Id).HasColumnName("ID");
            emc.Property(t => t.VersionType).HasColumnName("VERSIONTYPE");
            emc.Property(t => t.AreaCode).HasColumnName("AREACODE");
            emc.Property(t => t.VersionNo).HasColumnName("VERSIONNO");
            emc.Property(t => t.ParentId).HasColumnName("PARENTID");
            emc.Property(t => t.OrgDiagramVersionId).HasColumnName("ORGDIAGRAMVERSIONID");
            // The column name must match the database spelling letter for letter, and it pairs
            // with the BussinessVersionId property as spelled on the entity.
            emc.Property(t => t.BussinessVersionId).HasColumnName("BUSSINESSVERSIONID");
            emc.Property(t => t.DistributeDate).HasColumnName("DISTRIBUTEDATE");
            emc.Property(t => t.StartDate).HasColumnName("STARTDATE");
            emc.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            emc.Property(t => t.CreateTime).HasColumnName("CREATETIME");
            emc.Property(t => t.CreateUserId).HasColumnName("CREATEUSERID");
            emc.Property(t => t.LastModifyTime).HasColumnName("LASTMODIFYTIME");
            emc.Property(t => t.LastModifyUserId).HasColumnName("LASTMODIFYUSERID");
            emc.Property(t => t.ParentFlowVersionId).HasColumnName("PARENTFLOWVERSIONID");
            emc.Property(t => t.Status).HasColumnName("STATUS");
            // Returned typed as object; a property added to VersionInfo needs its own line above
            // to get an explicit column name.
            return emc;
        }
    }
}
