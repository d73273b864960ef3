/*
 * Internal factory for lists of IRightResourceReceiver, chosen by app code and resource types,
 * both optional, or by configuration ids.
 */
using System.Collections.Generic;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    internal interface IRightResourceReciverBuilder
    {
        IList<IRightResourceReceiver> GetRightResourceReceivers(string appCode = null, string[] resourceType = null);
        IList<IRightResourceReceiver> GetRightResourceReceivers(string[] configIds);
    }
}
