/*
 * Maps AppResource onto APPRESOURCELIST in the given schema, naming each column explicitly and
 * returning the configuration as an object through IModelCreating.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class AppResourceMapping : IModelCreating, ISoltetroComponent    
    {
        public object Building(string schema)
        {
            OracleEntityConfiguration<AppResource> modelConfiguration = new OracleEntityConfiguration<AppResource>(schema);
            modelConfiguration.ToTable("APPRESOURCELIST", schema);
            modelConfiguration.HasKey(t => t.Id);
            // SuperId and DataSourceId are configured as plain scalar columns; no navigation or
            // foreign key is set up here, so PARENTID and APPRESOURCEID hold whatever values the
            // entity carries.
            modelConfiguration.Property(t => t.SuperId).HasColumnName("PARENTID");
            modelConfiguration.Property(t => t.DataSourceId).HasColumnName("APPRESOURCEID");
            // DatabaseGeneratedOption.None tells Entity Framework that the database does not
            // produce APPRESID, so Id must be set before a row is inserted.
            modelConfiguration.Property(t => t.Id).HasColumnName("APPRESID").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            modelConfiguration.Property(t => t.Name).HasColumnName("NAME");
            modelConfiguration.Property(t => t.AppCode).HasColumnName("APPCODE");
            modelConfiguration.Property(t => t.Description).HasColumnName("DESCRIPTION");
            modelConfiguration.Property(t => t.ResourceType).HasColumnName("RESOURCETYPE");
            modelConfiguration.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            modelConfiguration.Property(t => t.Authorizable).HasColumnName("AUTHORIZABLE");
            return modelConfiguration;
        }
    }
}
