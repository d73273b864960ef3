/*
 * Tells Entity Framework how the AccountPrivate entity is stored: table ACCOUNTPRIVATE in the
 * schema passed in, key Id, and one upper-case column per property. The configuration is returned
 * as object.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class AccountPrivateMapping : IModelCreating, ISoltetroComponent
    {
        object IModelCreating.Building(string schema)
        {
            var map = new OracleEntityConfiguration<AccountPrivate>(schema);
            map.ToTable("ACCOUNTPRIVATE", schema);
            map.HasKey(t => t.Id);

            // The key column is ACCOUNTID, not ID.
            map.Property(t => t.Id).HasColumnName("ACCOUNTID");
            map.Property(t => t.Pwd).HasColumnName("PWD");
            map.Property(t => t.LastLoginTime).HasColumnName("LASTLOGINTIME");
            map.Property(t => t.ResetPwdByNextLoginTime).HasColumnName("RESETPWDBYNEXTLOGINTIME");
            return map;
        }
    }
}
