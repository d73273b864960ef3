/*
 * Receiver that runs its parameter text as a SQL query against the application database and maps
 * each returned row to RemoteRightResourceDTO. Its ReceiverType "SQL" is the key the receiver
 * builder matches against a data source's mode.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// sql语句方式加载接收器
    /// </summary>
    internal class SqlRightResourceReceiver : IRightResourceReceiver
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        public SqlRightResourceReceiver() { }

        /// <summary>
        /// 带参构造器
        /// </summary>
        /// <param name="config"></param>
        public SqlRightResourceReceiver(ResourceReceiverConfig config)
        {
            // ResourceParam must be set, here or by the builder, before LoadRightResources runs
            // it.
            ResourceType = config.ResourceType;
            ResourceParam = config.ReceiverParams;
        }

        /// <summary>
        /// 资源上报分类标识
        /// </summary>
        public string ResourceType { get; set; }

        /// <summary>
        /// 获取数据的参数
        /// </summary>
        public string ResourceParam { get; set; }

        /// <summary>
        /// 默认模式，当前接口支持的模式
        /// </summary>
        public string ReceiverType
        {
            get { return "SQL";}
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RemoteRightResourceDTO> LoadRightResources()
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // ToList runs the query while the context is still open; the query's columns must
                // map onto RemoteRightResourceDTO properties.
                return context.SqlQuery<RemoteRightResourceDTO>(ResourceParam).ToList();
            }
        }
    }
}
