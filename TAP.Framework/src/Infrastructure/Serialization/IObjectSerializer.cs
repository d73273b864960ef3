using System.Text;
using Newtonsoft.Json;

namespace TAP.Infrastructure.Serialization
{
    /// <summary>
    /// Turns objects into bytes and back.
    /// </summary>
    public interface IObjectSerializer
    {
        byte[] SerializeObject(object item);

        T DeserializeObject<T>(byte[] data);
    }

    /// <summary>
    /// Objects as UTF-8 JSON.
    /// </summary>
    public class JsonObjectSerializer : IObjectSerializer
    {
        public byte[] SerializeObject(object item)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item));
        }

        public T DeserializeObject<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
        }
    }
}
