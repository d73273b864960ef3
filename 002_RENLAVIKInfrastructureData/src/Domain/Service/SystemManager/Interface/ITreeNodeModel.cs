/*
 * Exposes a read-only SuperId of covariant type T for tree nodes.
 */
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface ITreeNodeModel<out T>
    {
        T SuperId { get; }
    }
}
