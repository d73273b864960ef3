/*
 * Maps CodeInfo onto the CODES table of the given schema for Entity Framework. Id is the key, and
 * every property sits on the upper-case column of its own name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;


namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class CodeInfoMapping:IModelCreating, ISoltetroComponent
    {

        /// <summary>
        /// Public, so it can be called on the class directly as well as through IModelCreating.
        /// </summary>
        public object Building(string schema)
        {
            var map = new OracleEntityConfiguration<CodeInfo>(schema);
            map.ToTable("CODES", schema);
            map.HasKey(t => t.Id);

            // With database generation off, Entity Framework inserts whatever Id the code has set
            // instead of expecting the database to create one.
            map.Property(t => t.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnName("ID");
            map.Property(t => t.TypeName).HasColumnName("TYPENAME");
            map.Property(t => t.CodeName).HasColumnName("CODENAME");
            map.Property(t => t.CodeValue).HasColumnName("CODEVALUE");
            map.Property(t => t.CodeOrder).HasColumnName("CODEORDER");
            map.Property(t => t.SuperCode).HasColumnName("SUPERCODE");
            map.Property(t => t.Grade).HasColumnName("GRADE");
            map.Property(t => t.Flag).HasColumnName("FLAG");
            map.Property(t => t.Remark).HasColumnName("REMARK");

            return map;
        }
    }
}
