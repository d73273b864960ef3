/*
 * Configures how UserDepartment is stored for Entity Framework: table USERDEPARTMENT in the given
 * schema, key Id, an optional link to Department, and upper-case columns for the rest. Its
 * required link to Person is set up from the other side, in PersonMapping.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class UserDepartmentMapping : IModelCreating, ISoltetroComponent
    {
        object IModelCreating.Building(string schema)
        {
            var map = new OracleEntityConfiguration<UserDepartment>(schema);
            map.ToTable("USERDEPARTMENT", schema);
            map.HasKey(t => t.Id);
            // The key column is USERID, even though the row also carries a separate PERSONID.
            map.Property(t => t.Id).HasColumnName("USERID");
            // The Department link is optional and names no inverse collection or foreign key.
            map.HasOptional(t => t.Department);
            map.Property(t => t.PersonId).HasColumnName("PERSONID");
            map.Property(t => t.DepartmentId).HasColumnName("DEPARTMENTID");
            map.Property(t => t.Title).HasColumnName("TITLE");
            map.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            map.Property(t => t.Duty).HasColumnName("DUTY");
            map.Property(t => t.DutyType).HasColumnName("DUTYTYPE");
            map.Property(t => t.Status).HasColumnName("STATUS");
            map.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            map.Property(t => t.DutyOrderNo).HasColumnName("DUTYORDERNO");
            map.Property(t => t.DefaultIdentity).HasColumnName("DEFAULTIDENTITY");
            return map;
        }
    }
}
