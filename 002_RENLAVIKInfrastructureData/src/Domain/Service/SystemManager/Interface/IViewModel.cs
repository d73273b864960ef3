namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 创建视图模型
    /// 响应不同介质的数据
    /// </summary>
    /// <typeparam name="TFrom"></typeparam>
    /// <typeparam name="TOut"></typeparam>
    interface IViewModel<in TFrom, out TOut> where TFrom : class where TOut : IViewModel<TFrom, TOut>
    {
        /// <summary>
        /// 默认细节较粗（只列出来必要信息，如id，name等）
        /// </summary>
        /// <param name="entity">来源数据</param>
        /// <param name="para">不确定参数</param>
        /// <returns></returns>
        TOut CreateInstance(TFrom entity, params object[] para);
    }
}
