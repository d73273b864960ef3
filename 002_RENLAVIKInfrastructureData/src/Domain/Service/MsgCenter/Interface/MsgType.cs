/*
 * Kinds of update messages; CacheCleaner maps each one to the cache keys it clears.
 */
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface
{
    public enum MsgType
    {
        OgranizationInfoUpdate,
        DistrictInfoUpdate,
        MenuUpdate,
        CodeInfoUpdate,
        ApplicationConfigUpdate,
        ResourcePurviewUpdate,
        AllAccountInfoUpdate
    }
}
