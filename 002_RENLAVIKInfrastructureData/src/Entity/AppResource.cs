using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：AppResource
    /// 属性描述：应用资源目录实体类
    /// </summary>
    public class AppResource : IEntity<string>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "APPRESOURCELIST";

        /// <summary>
        /// 获取或设置 目录编码
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 获取或设置 Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 获取或设置 父节点目录编码
        /// </summary>	
        public string SuperId { get; set; }

        /// <summary>
        /// 获取或设置 应用编码
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// 获取或设置 Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 获取或设置 资源类型编码
        /// </summary>
        public string ResourceType { get; set; }

        /// <summary>
        /// 获取或设置 DataSourceId
        /// </summary>
        public decimal? DataSourceId { get; set; }

        /// <summary>
        /// 获取或设置 OrderNo
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 获取或设置 是否可授权（"1"：可授权，否则反之）
        /// </summary>	
        public string Authorizable { get; set; }


        #region Navigation

        /// <summary>
        /// 取得或设置数据源
        /// </summary>
        [ForeignKey("DataSourceId")]
        public virtual AppResourceDataSource DataSource { get; set; }

        #endregion
    }
}
