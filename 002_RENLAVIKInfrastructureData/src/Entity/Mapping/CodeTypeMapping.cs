/*
 * Maps CodeType onto CODETYPE in the given schema, setting maximum lengths for its text properties
 * and an explicit column name for each mapped property.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping {
    public class CodeTypeMapping : IModelCreating, ISoltetroComponent {
        public object Building(string schema) {
            OracleEntityConfiguration<CodeType> modelConfiguration = new OracleEntityConfiguration<CodeType>(schema);
            modelConfiguration.ToTable("CODETYPE", schema);
            modelConfiguration.HasKey(bi => bi.Id);
            // Length limits and column names are set in separate calls on the same property, and
            // Entity Framework combines them; for example, Kind ends up as column KIND with at
            // most 10 characters, and TypeName as TYPENAME with at most 60.
            modelConfiguration.Property(t => t.Kind).HasMaxLength(10);
            modelConfiguration.Property(t => t.Flag).HasMaxLength(10);
            modelConfiguration.Property(t => t.TypeName).HasMaxLength(60);
            modelConfiguration.Property(t => t.Remark).HasMaxLength(255);
            modelConfiguration.Property(t => t.AppCode).HasMaxLength(30);
            modelConfiguration.Property(t => t.OrderNo).HasColumnName("TYPEORDER");
            // With DatabaseGeneratedOption.None, the CODETYPEID value comes from the entity rather
            // than the database when a row is inserted.
            modelConfiguration.Property(t => t.Id).HasColumnName("CODETYPEID").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            modelConfiguration.Property(t => t.TypeName).HasColumnName("TYPENAME");
            modelConfiguration.Property(t => t.Kind).HasColumnName("KIND");
            modelConfiguration.Property(t => t.Flag).HasColumnName("FLAG");
            modelConfiguration.Property(t => t.Remark).HasColumnName("REMARK");
            modelConfiguration.Property(t => t.AppCode).HasColumnName("APPCODE");
            return modelConfiguration;
        }
    }
}
