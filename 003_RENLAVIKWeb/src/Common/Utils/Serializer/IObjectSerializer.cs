/*
 * Byte-array serialization contract used by the Redis cache.
 */
namespace RENLAVIK.Web.Common.Utils.Serializer
{
    internal interface IObjectSerializer
    {
        T DeserializeObject<T>(byte[] bytes);
        byte[] SerializeObject<T>(T obj);
    }
}
