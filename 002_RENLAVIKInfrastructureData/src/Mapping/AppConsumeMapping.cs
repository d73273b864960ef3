/*
 * Maps the AppConsume entity onto the APPCONSUME table in the schema passed to Building, with Id
 * as the key and each property bound to its upper-case column. The MEF export as IModelCreating
 * lets the persistence layer find this class and use the configuration it returns when building
 * the model.
 */
using System.ComponentModel.Composition;
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Mapping
{
    [Export(typeof(IModelCreating))]
    public class AppConsumeMapping : IModelCreating
    {
        public object Building(string schema)
        {
            var mapping = new OracleEntityConfiguration<AppConsume>(schema);
            mapping.ToTable("APPCONSUME", schema);

            // Properties
            // Primary Key
            mapping.HasKey(t => t.Id);

            mapping.Property(t => t.Id).HasColumnName("ID");
            mapping.Property(t => t.ConsumeType).HasColumnName("CONSUMETYPE");
            mapping.Property(t => t.ConsumeId).HasColumnName("CONSUMEID");
            mapping.Property(t => t.Appcode).HasColumnName("APPCODE");
            return mapping;
        }
    }
}
