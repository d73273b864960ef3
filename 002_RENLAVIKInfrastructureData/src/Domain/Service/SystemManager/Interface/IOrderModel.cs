/*
 * Exposes a record's primary key read-only and a settable OrderNo for reordering.
 */
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IOrderModel
    {
        string PrimaryKeyValue { get; }
        int OrderNo { get; set; }
    }
}
