/*
 * Maps Role onto the ROLES table of the given schema for Entity Framework. Id on ROLEID is the
 * key, and the other properties sit on upper-case columns with matching names.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class RoleMapping : IModelCreating, ISoltetroComponent
    {
        public object Building(string schema)
        {
            var map = new OracleEntityConfiguration<Role>(schema);
            map.ToTable("ROLES", schema);
            map.HasKey(t => t.Id);

            // Database generation is off, so each Role needs its Id set in code before it is
            // inserted.
            map.Property(t => t.Id).HasColumnName("ROLEID").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            map.Property(t => t.RoleName).HasColumnName("ROLENAME");
            map.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            map.Property(t => t.OrganiseId).HasColumnName("ORGANISEID");
            map.Property(t => t.RoleTypeId).HasColumnName("ROLETYPEID");
            map.Property(t => t.Remark).HasColumnName("REMARK");
            return map;
        }
    }
}
