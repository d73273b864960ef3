/*
 * Maps ResourcePurview onto the RESOURCEPURVIEW table of the given schema. Each row grants a host,
 * given by its type and id, a purview on a resource.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class ResourcePurviewMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        /// Implemented explicitly, so Building can be reached only through an IModelCreating
        /// reference.
        /// </summary>
        object IModelCreating.Building(string schema)
        {
            OracleEntityConfiguration<ResourcePurview> modelConfiguration = new OracleEntityConfiguration<ResourcePurview>(schema);
            modelConfiguration.ToTable("RESOURCEPURVIEW", schema);
            modelConfiguration.HasKey(t => t.Id);
            modelConfiguration.Property(t => t.Id).HasColumnName("RPID");
            // HostType's length limit and its column name, set below, both apply to the same
            // property, so its values hold at most 50 characters.
            modelConfiguration.Property(t => t.HostType).HasMaxLength(50);
            modelConfiguration.Property(t => t.ResId).HasColumnName("RESID");
            modelConfiguration.Property(t => t.HostType).HasColumnName("HOSTTYPE");
            modelConfiguration.Property(t => t.HostId).HasColumnName("HOSTID");
            modelConfiguration.Property(t => t.Purview).HasColumnName("PURVIEW");
            return modelConfiguration;
        }
    }
}
