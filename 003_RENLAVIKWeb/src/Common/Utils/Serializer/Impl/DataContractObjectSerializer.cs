/*
 * Converts objects to and from bytes with DataContractSerializer, creating a new serializer on
 * each call. The root contract comes from T rather than from the runtime type, so the bytes must
 * be read back with the T that wrote them.
 */
using System.IO;
using System.Runtime.Serialization;

namespace RENLAVIK.Web.Common.Utils.Serializer.Impl
{
    internal class DataContractObjectSerializer : IObjectSerializer
    {
        public T DeserializeObject<T>(byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                var dataContractSerializer = new DataContractSerializer(typeof(T));
                return (T)dataContractSerializer.ReadObject(memoryStream);
            }
        }

        public byte[] SerializeObject<T>(T obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                var dataContractSerializer = new DataContractSerializer(typeof(T));
                dataContractSerializer.WriteObject(memoryStream, obj);
                return memoryStream.ToArray();
            }
        }
    }
}
