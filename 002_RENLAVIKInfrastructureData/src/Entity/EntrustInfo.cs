using System;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：EntrustInfo
    /// 属性描述：用户委托信息
    /// </summary>
    public class EntrustInfo : IEntity<string>
    {
         
        /// <summary>
        /// 构造函数
        /// </summary>
        public EntrustInfo()
        {
            // Each new entrust record gets a fresh GUID string as its key, so callers do not
            // assign one.
            Id = Guid.NewGuid().ToString();
            // New entrust records start with Status 1.
            Status = 1;
        }
        /// <summary>
        /// 获取或设置 委托编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 操作人员
        /// </summary>
        public string OpUserId { get; set; }
        /// <summary>
        /// 被委托人员编号
        /// </summary>
        public string FromUserId { get; set; }
        /// <summary>
        /// 委托人员编号
        /// </summary>
        public string ToUserId { get; set; }
        /// <summary>
        /// 委托日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 委托结束日期
        /// </summary>
        public DateTime? EndDate { get; set; }
        
        #region 状态
        /// <summary>
        /// 获取或设置状态
        /// <para>1：使用</para>
        /// <para>2：取消</para>
        /// </summary>
        public short Status { get; set; }
        #endregion
        /// <summary>
        /// 被委托人姓名
        /// </summary>
        public string FromPersonId { get; set; }
        /// <summary>
        /// 委托人姓名
        /// </summary>
        public string ToPersonId { get; set; }
        
    }
}
