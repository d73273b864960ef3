/*
 * Client side of the configuration service, used for application and code-item lookups; each call
 * opens its own channel through OpenConnector on a static channel factory shared by all instances.
 * GetAppListByServices builds the SSO application list from GetApplicationConfigs here.
 */
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Impl
{
    internal class ConfigServiceWcf : IConfigService
    {
        static ChannelFactory<IConfigService> _channelFactory;

        static ConfigServiceWcf()
        {
            _channelFactory = new ChannelFactory<IConfigService>(ServiceBindingNames.ConfigService);
        }

        /// <summary>
        /// Holds no per-instance state, so creating an instance for each use, as
        /// GetAppListByServices does, costs only the object itself.
        /// </summary>
        public ConfigServiceWcf(string configPath = null)
        {
        }

        #region IConfigService 成员

        public IEnumerable<ApplicationConfigDTO> GetApplicationConfigs()
        {
            return _channelFactory.OpenConnector(client => client.GetApplicationConfigs());
        }

        public ApplicationConfigDTO GetApplicationConfig( string appCode )
        {
            return _channelFactory.OpenConnector(client => client.GetApplicationConfig(appCode));
        }

        public CodeItem GetCodeItem(string typeName, string codeName)
        {
            return _channelFactory.OpenConnector(client => client.GetCodeItem(typeName, codeName));
        }

        public CodeItem GetCodeItemOrDefault(string typeName, string codeName, CodeItem defaultCodeItem)
        {
            // The fallback item is sent to the service together with the lookup; nothing on this
            // side chooses between it and a found item.
            return _channelFactory.OpenConnector(client => client.GetCodeItemOrDefault(typeName, codeName, defaultCodeItem));
        }

        public IEnumerable<CodeItem> GetCodeItems(string typeName)
        {
            return _channelFactory.OpenConnector(client => client.GetCodeItems(typeName));
        }

        #endregion
    }
}
