/*
 * Maps the ComponentInfo entity onto the COMPONENTINFO table in the schema passed to Building,
 * keyed on Id, with each stored property bound to its upper-case column. It is exported as
 * IModelCreating so the persistence layer can discover it.
 */
using System.ComponentModel.Composition;
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using RENLAVIK.InfrastructureData.Entity;

namespace RENLAVIK.InfrastructureData.Mapping
{
    [Export(typeof(IModelCreating))]
    public class ComponentInfoMapping : IModelCreating
    {
        public object Building(string schema)
        {
            var mapping = new OracleEntityConfiguration<ComponentInfo>(schema);
            mapping.ToTable("COMPONENTINFO", schema);

            // Properties
            // Primary Key
            mapping.HasKey(t => t.Id);
            
            mapping.Property(t => t.Id).HasColumnName("ID");
            mapping.Property(t => t.ComponentName).HasColumnName("COMPONENTNAME");
            mapping.Property(t => t.ComponentUse).HasColumnName("COMPONENTUSE");
            mapping.Property(t => t.ComponentType).HasColumnName("COMPONENTTYPE");
            mapping.Property(t => t.Location).HasColumnName("LOCATION");
            mapping.Property(t => t.AccessLevel).HasColumnName("ACCESSLEVEL");
            mapping.Property(t => t.Remark).HasColumnName("REMARK");
            // Config has no column, so values assigned to it, including those copied on save, are
            // not stored in COMPONENTINFO.
            mapping.Ignore(t => t.Config);
            return mapping;
        }
    }
}
