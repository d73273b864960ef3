using System;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 常用语模型
    /// </summary>
    public class PhraseInfo : IEntity<string>
    {
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public short Type { get; set; }
        /// <summary>
        /// 常用语内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }
    }
}
