/*
 * Builds the Entity Framework configuration that maps the Organise entity onto the ORGANISE table
 * of the given schema and returns it for model creation. Each property is bound to an upper-case
 * column of the same or a similar name, with Id stored as ORGANISEID, and the Departments
 * collection is tied to each Department's Organise navigation.
 */
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class OrganiseMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        /// Building is implemented explicitly, so it is reachable only through an IModelCreating
        /// reference, and that caller supplies the schema.
        /// </summary>
        object IModelCreating.Building(string schema)
        {
            OracleEntityConfiguration<Organise> modelMap = new OracleEntityConfiguration<Organise>(schema);
            modelMap.ToTable("ORGANISE", schema);
            //  设置键值主键
            modelMap.HasKey(t => t.Id);

            modelMap.Property(t => t.Id).HasColumnName("ORGANISEID");
            modelMap.Property(t => t.Code).HasColumnName("CODE");
            modelMap.Property(t => t.Name).HasColumnName("NAME");
            modelMap.Property(t => t.Abbr).HasColumnName("ABBR");
            modelMap.Property(t => t.SuperId).HasColumnName("SUPERID");//上级机构
            modelMap.Property(t => t.Tel).HasColumnName("TEL");
            modelMap.Property(t => t.Fax).HasColumnName("FAX");
            modelMap.Property(t => t.Addr).HasColumnName("ADDR");
            modelMap.Property(t => t.PostCode).HasColumnName("POSTCODE");
            modelMap.Property(t => t.Grade).HasColumnName("GRADE");
            modelMap.Property(t => t.Remark).HasColumnName("REMARK");
            modelMap.Property(t => t.Status).HasColumnName("STATUS");
            modelMap.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            modelMap.Property(t => t.Region).HasColumnName("REGION");
            modelMap.Property(t => t.RegionCode).HasColumnName("REGIONCODE");
            modelMap.Property(t => t.RegionAbbr).HasColumnName("REGIONABBR");
            modelMap.Property(t => t.RegionProperty).HasColumnName("REGIONPROPERTY");
            modelMap.Property(t => t.RegionGrade).HasColumnName("REGIONGRADE");
            modelMap.Property(t => t.Prop).HasColumnName("PROP");
            // OrderNo is the stored value that OrganiseExtension scales by ten for some regions.
            modelMap.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            modelMap.Property(t => t.OrgDiagramId).HasColumnName("ORGDIAGRAMID");
            modelMap.Property(t => t.Nature).HasColumnName("NATURE");
            modelMap.Property(t => t.OrgReplace).HasColumnName("ORGREPLACE");
            modelMap.Property(t => t.Delegation).HasColumnName("DELEGATION");
            // WithOptional lets a Department exist without an Organise, so its foreign key to
            // ORGANISE may be null.
            modelMap.HasMany(t => t.Departments).WithOptional(t => t.Organise);
            return modelMap;
        }
    }
}
