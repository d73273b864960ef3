/*
 * Maps account entities onto the ACCOUNT table of the given schema as one table. The ACCOUNTTYPE
 * column tells system-manager accounts apart from normal accounts. Each account is tied one-to-one
 * to its AccountPrivate part.
 */
using System.Data.Entity;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class AccountInfoMapping : IModelCreating, ISoltetroComponent
    {
        public object Building(string schema)
        {
            OracleEntityConfiguration<AccountInfo> modelConfiguration = new OracleEntityConfiguration<AccountInfo>(schema);
            modelConfiguration.ToTable("ACCOUNT", schema);
            modelConfiguration.HasKey(bi => bi.Id);
            modelConfiguration.Property(t => t.Id).HasColumnName("ACCOUNTID");
            modelConfiguration.Property(t => t.AccountName).HasColumnName("ACCOUNTNAME");
            modelConfiguration.Property(t => t.Status).HasColumnName("STATUS");
            modelConfiguration.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            modelConfiguration.Property(t => t.LoginId).HasColumnName("LOGINID");
            // Each account must have an AccountPrivate, and each AccountPrivate must have an
            // account. The account is the principal, so the private row takes its key from the
            // account and is deleted along with it.
            modelConfiguration
                .HasRequired(x => x.AccountPrivate)
                .WithRequiredPrincipal(x => x.Account)
                .WillCascadeOnDelete(true);
            // 映射系统管理员实体类
            modelConfiguration.Map<SystemManagerAccount>(x =>
            {
                // Rows with ACCOUNTTYPE "SystemManager" load as SystemManagerAccount. ACCOUNTTYPE
                // is not a property; Entity Framework writes it from the entity's type on insert.
                x.Requires("ACCOUNTTYPE")
                    .HasValue("SystemManager");
            });
            modelConfiguration.Map<NormalAccount>(x => 
            {
                x.Requires("ACCOUNTTYPE")
                    .HasValue("Normal");
            });

            return modelConfiguration;
        }
    }
}    
