using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// WEB菜单
    /// </summary>
    public class WebMenu : IEntity<long>, IOrderModel
    {
        #region 表名
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "WEBMENU";
        #endregion

        #region 成员列表
        /// <summary>
        /// 主键 ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 请求地址 MENUHREF
        /// </summary>
        public string MenuHref { get; set; }
        /// <summary>
        /// 需要传递的参数 MENUVALUE
        /// </summary>
        public string MenuValue { get; set; }
        /// <summary>
        /// 父Id SUPERID
        /// </summary>
        public long? SuperId { get; set; }
        /// <summary>
        /// 名称 MENUNAME
        /// </summary>
        public string MenuName { get; set; }
        /// <summary>
        /// 打开方式 TARGET
        /// </summary>
        public string Target { get; set; }
        /// <summary>
        /// 权限 RIGHT
        /// </summary>
        public string Right { get; set; }
        /// <summary>
        /// 顺序号 ORDERBY
        /// </summary>
        public int OrderBy { get; set; }
        /// <summary>
        /// 帮助Url HELPURL
        /// </summary>
        public string HelpUrl { get; set; }
        /// <summary>
        /// 备注 REMARK
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 图标文件名 IMGURL
        /// </summary>
        public string ImgUrl { get; set; }
        /// <summary>
        /// 菜单所属应用库编号 APPCODE
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 菜单图片
        /// </summary>
        public string MenuImg { get; set; }
        /// <summary>
        /// 菜单类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 是否可见
        /// </summary>
        public string Visiable { get; set; }

        /// <summary>
        /// 上级菜单
        /// </summary>
        public virtual WebMenu SuperMenu { get; set; }


        #region IOrderModel
        /// <summary>
        /// The long Id is turned into text for the order key.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return this.Id.ToString(); }
        }

        /// <summary>
        /// The interface's OrderNo maps to OrderBy, since this entity has no OrderNo column;
        /// renaming OrderBy must keep this mapping.
        /// </summary>
        int IOrderModel.OrderNo
        {
            // Reads go to OrderBy, so ordering code sees the menu's own order value.
            get { return OrderBy; }
            set { OrderBy = value; }
        }
        #endregion
        #endregion
    }
}
