using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：AppConsume
    /// 属性描述：应用功能使用者表
    /// </summary>
    public class AppConsume:IEntity<string>
    {
        /// <summary>
        /// 取得或设置主键
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 取得或设置实体类型编码
        /// 当实体类型为用户时：实体类型编码为用户Id；
        /// 当实体类型为组织时：实体类型编码为组织Id
        /// </summary>
        public int ConsumeType { get; set; }

        /// <summary>
        /// 取得或设置实体类型Id
        /// </summary>
        public string ConsumeId { get; set; }        

        /// <summary>
        /// 取得或设置适用的应用编码
        /// </summary>
        public string Appcode { get; set; }
    }
}
