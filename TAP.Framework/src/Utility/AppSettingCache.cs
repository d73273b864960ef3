using System.Collections.Concurrent;
using System.Configuration;

namespace TAP.Utility
{
    /// <summary>
    /// Reads appSettings, converted to the type asked for; a missing or empty setting gives the
    /// default. Values are read once.
    /// </summary>
    public static class AppSettingCache
    {
        private static readonly ConcurrentDictionary<string, string> settings = new ConcurrentDictionary<string, string>();

        public static T Get<T>(string name, T defaultValue)
        {
            var value = settings.GetOrAdd(name, n => ConfigurationManager.AppSettings[n]);
            return string.IsNullOrEmpty(value) ? defaultValue : Cast.To(value, defaultValue);
        }
    }
}
