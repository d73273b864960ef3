using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 序列号实体
    /// </summary>
    public class SerialNo : IEntity<string>
    {
        #region  成员列表
        /// <summary>
        /// 本体言编码
        /// </summary>
        public string BasicCode { get; set; }
        /// <summary>
        ///  当前序列值
        /// </summary>
        public long CurrentValue { get; set; }
        /// <summary>
        ///  主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 最大序列值
        /// </summary>
        public long MaxValue { get; set; }
        /// <summary>
        /// 最小序列值
        /// </summary>
        public long MinValue { get; set; }
        /// <summary>
        /// 序列长度
        /// </summary>
        public int SerialLength { get; set; }
        /// <summary>
        /// 步长
        /// </summary>
        public int StepLength { get; set; }
        /// <summary>
        /// 对象
        /// </summary>
        public string Target { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string TargetName { get; set; }
        #endregion
    }
}
