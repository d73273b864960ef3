/*
 * Builds the entity configuration that maps AppResourceDataSource onto the APPLICATIONRESOURCE
 * table in the given schema, giving each mapped property an explicit upper-case column name. The
 * result goes back through IModelCreating.Building as a plain object, so whatever collects these
 * mappings receives the configuration untyped.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class AppResourceDataSourceMapping : IModelCreating, ISoltetroComponent    
    {
        public object Building(string schema)
        {
            // The schema string goes both to the constructor and to ToTable below, so the table is
            // placed in the same schema the configuration was built for.
            OracleEntityConfiguration<AppResourceDataSource> modelConfiguration = new OracleEntityConfiguration<AppResourceDataSource>(schema);
            modelConfiguration.ToTable("APPLICATIONRESOURCE", schema);
            modelConfiguration.HasKey(t => t.Id);
            // OrderNo is read from ORDINAL here, not from ORDERNO as in the APPRESOURCELIST and
            // DISTRICT mappings, so renaming columns by a shared pattern would break this table.
            modelConfiguration.Property(t => t.OrderNo).HasColumnName("ORDINAL");
            // AppResourceMapping maps AppResource.DataSourceId to a column with this same name,
            // APPRESOURCEID, in APPRESOURCELIST.
            modelConfiguration.Property(t => t.Id).HasColumnName("APPRESOURCEID");
            modelConfiguration.Property(t => t.AppCode).HasColumnName("APPCODE");
            modelConfiguration.Property(t => t.CatalogName).HasColumnName("CATALOGNAME");
            modelConfiguration.Property(t => t.Location).HasColumnName("LOCATION");
            modelConfiguration.Property(t => t.GetMode).HasColumnName("GETMODE");
            modelConfiguration.Property(t => t.GetMethod).HasColumnName("GETMETHOD");
            modelConfiguration.Property(t => t.ManageMode).HasColumnName("MANAGEMODE");
            modelConfiguration.Property(t => t.ManagePage).HasColumnName("MANAGEPAGE");
            modelConfiguration.Property(t => t.Remark).HasColumnName("REMARK");
            modelConfiguration.Property(t => t.RightType).HasColumnName("RIGHTTYPE");
            modelConfiguration.Property(t => t.RightValue).HasColumnName("RIGHTVALUE");
            modelConfiguration.Property(t => t.DefaultRight).HasColumnName("DEFAULTRIGHT");
            modelConfiguration.Property(t => t.RightNameValue).HasColumnName("RIGHTNAMEVALUE");
            modelConfiguration.Property(t => t.NeedFlowControl).HasColumnName("NEEDFLOWCONTROL");
            modelConfiguration.Property(t => t.ShareGrade).HasColumnName("SHAREGRADE");
            return modelConfiguration;
        }
    }
}
