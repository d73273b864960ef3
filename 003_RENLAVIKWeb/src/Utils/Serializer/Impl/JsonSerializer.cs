/*
 * Converts objects to UTF-8 JSON bytes and back with Json.NET's default settings; a value comes
 * back unchanged as long as its type round-trips through JSON.
 */
using Newtonsoft.Json;
using RENLAVIK.Web.Common.Utils.Serializer;

namespace RENLAVIK.Web.Utils.Serializer.Impl
{
    internal class JsonSerializer : IObjectSerializer
    {
        #region IObjectSerializer 成员

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="bytes">被序列化后的对象</param>
        /// <returns>反序列化后得到的目标对象</returns>
        public T DeserializeObject<T>( byte[] bytes )
        {
            // The bytes must be UTF-8 JSON; a null array throws ArgumentNullException before any
            // parsing.
            string json = System.Text.Encoding.UTF8.GetString(bytes);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj">需要序列化的对象</param>
        /// <returns>序列化后的byte</returns>
        public byte[] SerializeObject<T>( T obj )
        {
            string json = JsonConvert.SerializeObject(obj);
            return System.Text.Encoding.UTF8.GetBytes(json);
        }

        #endregion
    }
}
