/*
 * Clears cached data when an update message arrives by mapping each message type to the cache keys
 * that hold that data, so the next read reloads it. It acts as an IMsgHandler, the kind
 * DefaultMsgCenter passes each message to, and ignores message types it doesn't list.
 */
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Cache;


namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Impl
{
    class CacheCleaner : IMsgHandler
    {
        private readonly IL2WithDependencyCacheProvider _cacheProvider;

        public CacheCleaner(IL2WithDependencyCacheProvider cacheProvider)
        {
            _cacheProvider = cacheProvider;
        }

        public void HandleMsg(object sender, MsgBase msg)
        {
            switch (msg.MsgType)
            {
                case MsgType.OgranizationInfoUpdate:
                    // The organisation list is always dropped; the per-login account entry is
                    // dropped only when the message is an OgranizationInfoUpdateMsg with a
                    // LoginId, e.g. the AccountByLoginId prefix followed by u01.
                    _cacheProvider.RemoveKey(CacheKey.AllOrganise);
                    var organiseMsg =msg as OgranizationInfoUpdateMsg;
                    if (organiseMsg != null && !string.IsNullOrEmpty(organiseMsg.LoginId))
                    {
                        _cacheProvider.RemoveKey(CacheKey.Prefix.AccountByLoginId + organiseMsg.LoginId);
                    }
                    break;
                case MsgType.DistrictInfoUpdate:
                    // Both district lists, the general one and the business one, are cleared
                    // together.
                    _cacheProvider.RemoveKey(CacheKey.AllDistrict);
                    _cacheProvider.RemoveKey(CacheKey.AllDistrict4Business);
                    break;
                case MsgType.ApplicationConfigUpdate:
                    _cacheProvider.RemoveKey(CacheKey.AllApplicationConfigs);
                    break;
                case MsgType.CodeInfoUpdate:
                    // Only the code list for the named code type is removed, keyed by the Codes
                    // prefix plus CodeTypeName; the cast result is used without a null check, so
                    // this message type has to arrive as a CodeInfoUpdateMsg.
                    var codeMsg = msg as CodeInfoUpdateMsg;
                    _cacheProvider.RemoveKey(CacheKey.Prefix.Codes+codeMsg.CodeTypeName);
                    break;
                case MsgType.MenuUpdate:
                    _cacheProvider.RemoveKey(CacheKey.AllMenus);
                    break;
                case MsgType.ResourcePurviewUpdate:
                    _cacheProvider.RemoveKey(CacheKey.AllResourcePurview);
                    break;
                case MsgType.AllAccountInfoUpdate:
                    _cacheProvider.RemoveKey(CacheKey.AllAccount);
                    break;
                default:
                    break;
            }
        }
    }
}
