/*
 * Builds the Entity Framework configuration that maps WebMenu onto the WEBMENU table in the given
 * schema, including a self-reference from each menu to its parent.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Entity.Mapping
{
    public class WebMenuMapping : IModelCreating, ISoltetroComponent
    {
        object IModelCreating.Building(string schema)
        {
            OracleEntityConfiguration<WebMenu> modelMap = new OracleEntityConfiguration<WebMenu>(schema);
            modelMap.ToTable("WEBMENU", schema);
            modelMap.HasKey(t => t.Id);

            //  配置扩展添加业务处理字段映射属性
            modelMap.Property(t => t.MenuName).IsRequired();

            // MENUID is not generated by the database, so every new menu must carry its Id before
            // it is saved.
            modelMap.Property(t => t.Id).HasColumnName("MENUID").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            modelMap.Property(t => t.SuperId).HasColumnName("OWNERID");
            modelMap.Property(t => t.MenuHref).HasColumnName("MENUHREF");
            modelMap.Property(t => t.MenuValue).HasColumnName("MENUVALUE");
            // MenuName was marked required above, so a menu without a name fails validation on
            // save.
            modelMap.Property(t => t.MenuName).HasColumnName("MENUNAME");
            modelMap.Property(t => t.Target).HasColumnName("TARGET");
            modelMap.Property(t => t.Right).HasColumnName("RIGHT");
            modelMap.Property(t => t.OrderBy).HasColumnName("ORDERBY");
            modelMap.Property(t => t.HelpUrl).HasColumnName("HELPURL");
            modelMap.Property(t => t.Remark).HasColumnName("REMARK");
            modelMap.Property(t => t.ImgUrl).HasColumnName("IMGURL");
            modelMap.Property(t => t.AppCode).HasColumnName("APPCODE");
            modelMap.Property(t => t.MenuImg).HasColumnName("MENUIMG");
            modelMap.Property(t => t.Type).HasColumnName("TYPE");
            modelMap.Property(t => t.Visiable).HasColumnName("VISIABLE");
            // SuperId, stored in OWNERID, is the foreign key of the optional parent link, so a
            // null OWNERID means no parent; WithMany() gives parents no child collection.
            modelMap.HasOptional(t => t.SuperMenu).WithMany().HasForeignKey(x => x.SuperId);
            return modelMap;
        }
    }
}
