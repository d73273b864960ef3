/*
 * ResourceType and ResourceParam are settable while ReceiverType is read-only; LoadRightResources
 * yields RemoteRightResourceDTO items.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    internal interface IRightResourceReceiver
    {
        string ResourceType { get; set; }
        string ResourceParam { get; set; }
        string ReceiverType { get; }
        IEnumerable<RemoteRightResourceDTO> LoadRightResources();
    }
}
