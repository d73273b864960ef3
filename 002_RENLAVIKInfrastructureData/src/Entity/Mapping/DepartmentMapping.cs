/*
 * Configures how Department is stored for Entity Framework: table DEPARTMENT in the schema passed
 * in, key Id on column DEPARTMENTID, the other properties on upper-case columns, and an optional
 * link to Organise. Building is an explicit interface member, so it can only be reached through an
 * IModelCreating reference.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class DepartmentMapping : IModelCreating, ISoltetroComponent
    {
        object IModelCreating.Building(string schema)
        {
            var map = new OracleEntityConfiguration<Department>(schema);
            map.ToTable("DEPARTMENT", schema);
            map.HasKey(t => t.Id);
            map.Property(t => t.Id).HasColumnName("DEPARTMENTID");
            map.Property(t => t.OrganiseId).HasColumnName("ORGANISEID");
            map.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            map.Property(t => t.Code).HasColumnName("CODE");
            map.Property(t => t.Name).HasColumnName("NAME");
            map.Property(t => t.Abbr).HasColumnName("ABBR");
            map.Property(t => t.GroupName).HasColumnName("GROUPNAME");
            map.Property(t => t.DeptKind).HasColumnName("DEPTKIND");
            map.Property(t => t.Tel).HasColumnName("TEL");
            map.Property(t => t.Fax).HasColumnName("FAX");
            map.Property(t => t.LeaderId).HasColumnName("LEADERID");
            map.Property(t => t.ChiefId).HasColumnName("CHIEFID");
            map.Property(t => t.Remark).HasColumnName("REMARK");
            map.Property(t => t.SuperId).HasColumnName("SUPERID");
            map.Property(t => t.Status).HasColumnName("STATUS");
            map.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            // Optional means a Department may have no Organise. WithMany ties it to
            // Organise.Departments, so both sides describe one relationship. No HasForeignKey call
            // is made, so the column that carries the link is left to Entity Framework's
            // conventions.
            map.HasOptional(t => t.Organise).WithMany(x => x.Departments);
            return map;
        }
    }
}
