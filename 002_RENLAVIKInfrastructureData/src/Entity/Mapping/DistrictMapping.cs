/*
 * Maps District onto DISTRICT in the given schema, with an application-assigned key, a required
 * Name and an explicit column for each mapped property.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class DistrictMapping : IModelCreating, ISoltetroComponent
    {
        /// <summary>
        /// Building is implemented explicitly, so it can be called only through an IModelCreating
        /// reference and not on a DistrictMapping variable, whereas the other mapping classes
        /// expose it publicly.
        /// </summary>
        object IModelCreating.Building(string schema)
        {
            OracleEntityConfiguration<District> modelConfiguration = new OracleEntityConfiguration<District>(schema);
            modelConfiguration.ToTable("DISTRICT", schema);
            modelConfiguration.HasKey(t => t.Id);
            // ID is not generated by the database, so inserts need Id to be set beforehand.
            modelConfiguration.Property(t => t.Id).HasColumnName("ID").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            // IsRequired makes Name non-nullable in the model, so saving a District whose Name is
            // null fails validation; the next call on the same property adds its column name.
            modelConfiguration.Property(t => t.Name).IsRequired();
            modelConfiguration.Property(t => t.Name).HasColumnName("NAME");
            modelConfiguration.Property(t => t.Code).HasColumnName("CODE");
            modelConfiguration.Property(t => t.SuperId).HasColumnName("SUPERID");
            modelConfiguration.Property(t => t.OrderNo).HasColumnName("ORDERNO");
            modelConfiguration.Property(t => t.Grade).HasColumnName("GRADE");
            modelConfiguration.Property(t => t.Remark).HasColumnName("REMARK");
            modelConfiguration.Property(t => t.Path).HasColumnName("PATH");
            modelConfiguration.Property(t => t.Property).HasColumnName("PROPERTY");
            modelConfiguration.Property(t => t.Abbr).HasColumnName("ABBR");
            modelConfiguration.Property(t => t.Status).HasColumnName("STATUS");
            modelConfiguration.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            modelConfiguration.Property(t => t.Oceanic).HasColumnName("OCEANIC");
            modelConfiguration.Property(t => t.Government).HasColumnName("GOVERNMENT");
            return modelConfiguration;
        }
    }
}
