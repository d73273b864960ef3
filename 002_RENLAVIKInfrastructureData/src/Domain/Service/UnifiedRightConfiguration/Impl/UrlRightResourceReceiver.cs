/*
 * Receiver that downloads its parameter as a URL, decodes the body as UTF-8 and parses it as a
 * JSON array of RemoteRightResourceDTO. Its ReceiverType "URL" matches data sources with that
 * mode.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// URL方式载入接收器
    /// </summary>
    internal class UrlRightResourceReceiver : IRightResourceReceiver
    {
        public UrlRightResourceReceiver() { }

        public UrlRightResourceReceiver(ResourceReceiverConfig config)
        {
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
            get { return "URL"; }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <returns></returns>
        public IEnumerable<RemoteRightResourceDTO> LoadRightResources()
        {
            using (var webClient = new WebClient())
            {
                // The request carries the running process's default credentials, so servers using
                // Windows authentication see that account.
                webClient.Credentials = CredentialCache.DefaultCredentials;
                var responseData = webClient.DownloadData(ResourceParam);

               // A body that is not a JSON array makes Json.NET throw, and a body of "null" yields
               // null.
               return   JsonConvert.DeserializeObject<IList<RemoteRightResourceDTO>>(Encoding.UTF8.GetString(responseData));
            }
            
        }
   
    }
}
