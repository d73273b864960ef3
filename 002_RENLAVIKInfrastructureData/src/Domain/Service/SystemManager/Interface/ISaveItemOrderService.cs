/*
 * Reorders items sharing sameKey by the sequence of orderIds.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface ISaveItemOrderService
    {
        void OrderItem(string sameKey, string[] orderIds);
    }
}
