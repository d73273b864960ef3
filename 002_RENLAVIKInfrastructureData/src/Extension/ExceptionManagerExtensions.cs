/*
 * Adds two conveniences: building the exception manager's exception from a plain exception, with a
 * fixed fallback text when its message is empty, and serializing any object to JSON with Json.NET,
 * unindented unless another formatting is passed.
 */
using System;
using TAP.Utility.Exceptions;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class ExceptionManagerExtensions
    {
        public static SoltetroException CreateException(this IExceptionManager manager, System.Exception exception)
        {
            return manager.CreateException(exception, string.IsNullOrEmpty(exception.Message) ? "请查看系统日志！" : exception.Message);
        }
    }

    public static class JsonExtension
    {
        public static string ToJsonStr<T>(this T obj, Newtonsoft.Json.Formatting formatting = Newtonsoft.Json.Formatting.None)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj, formatting);
        }
    }
}
