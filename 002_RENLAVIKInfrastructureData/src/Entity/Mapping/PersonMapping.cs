/*
 * Configures how Person is stored for Entity Framework: table PERSON in the given schema, key Id
 * on column PERSONID, the rest on upper-case columns, and a required one-to-many link to
 * UserDepartment. UserDepartmentMapping maps that entity's own columns, including PERSONID, and
 * its link to Department.
 */
using System.Data.Entity.ModelConfiguration;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class PersonMapping : IModelCreating, ISoltetroComponent
    {
        object IModelCreating.Building(string schema)
        {
            var map = new OracleEntityConfiguration<Person>(schema);
            map.ToTable("PERSON", schema);
            map.HasKey(t => t.Id);
            map.Property(t => t.Id).HasColumnName("PERSONID");
            // Property and column names differ here: UserName is stored in NAME.
            map.Property(t => t.UserName).HasColumnName("NAME");
            map.Property(t => t.UserCode).HasColumnName("USERCODE");
            map.Property(t => t.Sex).HasColumnName("SEX");
            map.Property(t => t.Idcd).HasColumnName("IDCD");
            map.Property(t => t.Tel).HasColumnName("TEL");
            map.Property(t => t.HeadImg).HasColumnName("HEADIMG");
            map.Property(t => t.Room).HasColumnName("ROOM");
            map.Property(t => t.Addr).HasColumnName("ADDR");
            map.Property(t => t.PostCode).HasColumnName("POSTCODE");
            map.Property(t => t.Email).HasColumnName("EMAIL");
            map.Property(t => t.SuperId).HasColumnName("SUPERID");
            map.Property(t => t.Mobile).HasColumnName("MOBILE");
            map.Property(t => t.HouseTel).HasColumnName("HOUSETEL");
            map.Property(t => t.Qq).HasColumnName("QQ");
            map.Property(t => t.IdentityKey).HasColumnName("IDENTITYKEY");
            map.Property(t => t.Ip).HasColumnName("IP");
            map.Property(t => t.Ip2).HasColumnName("IP2");
            map.Property(t => t.Oicq).HasColumnName("OICQ");
            map.Property(t => t.DutyRank).HasColumnName("DUTYRANK");
            map.Property(t => t.Status).HasColumnName("STATUS");
            map.Property(t => t.StatusTime).HasColumnName("STATUSTIME");
            map.Property(t => t.EntryTime).HasColumnName("ENTRYTIME");
            // AccountId and OrganiseId are mapped as plain columns. No navigation or relationship
            // is configured for them here.
            map.Property(t => t.AccountId).HasColumnName("ACCOUNTID");
            map.Property(t => t.OrganiseId).HasColumnName("ORGANISEID");
            // WithRequired means every UserDepartment must belong to a Person. WillCascadeOnDelete
            // makes deleting a Person also delete its UserDepartment rows rather than leave them
            // pointing at a missing Person.
            map.HasMany(t => t.UserDepartments).WithRequired(t => t.Person).WillCascadeOnDelete();
            return map;
        }
    }
}
