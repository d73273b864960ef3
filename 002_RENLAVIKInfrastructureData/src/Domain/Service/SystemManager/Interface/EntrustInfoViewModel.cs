/*
 * Carries an EntrustInfo record to the view layer. The record links a delegating user and person
 * to a receiving user and person, over a start date and an optional end date.
 */
using System;
using RENLAVIK.InfrastructureData.Entity;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 委托信息视图模型
    /// </summary>
    public class EntrustInfoViewModel : IViewModel<EntrustInfo, EntrustInfoViewModel>
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 操作用户编号
        /// </summary>
        public string OpUserId { get; set; }
        /// <summary>
        /// 委托人用户编号
        /// </summary>
        public string FromUserId { get; set; }
        /// <summary>
        /// 受托人用户编号
        /// </summary>
        public string ToUserId { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public short Status { get; set; }
        /// <summary>
        /// 委托人人员编号
        /// </summary>
        public string FromPersonId { get; set; }
        /// <summary>
        /// 受托人人员编号
        /// </summary>
        public string ToPersonId { get; set; }

        /// <summary>
        /// Public rather than explicit, so it can be called directly as well as through
        /// ConvertViewModel; it builds a new instance and uses neither its own properties nor para.
        /// </summary>
        public EntrustInfoViewModel CreateInstance(EntrustInfo entity, params object[] para)
        {
            // Each field is assigned as it stands, with no formatting or conversion; EndDate stays
            // null when the entity has none.
            return new EntrustInfoViewModel
            {
                Id = entity.Id,
                OpUserId = entity.OpUserId,
                FromUserId = entity.FromUserId,
                ToUserId = entity.ToUserId,
                StartDate = entity.StartDate,
                EndDate = entity.EndDate,
                Status = entity.Status,
                FromPersonId = entity.FromPersonId,
                ToPersonId = entity.ToPersonId
            };
        }
    }
}
