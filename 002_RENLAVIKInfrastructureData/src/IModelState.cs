/*
 * Internal contract for models carrying a settable ModelStateEnum status.
 */
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData
{
    internal interface IModelState
    {
        ModelStateEnum Status { get; set; }
    }
}
