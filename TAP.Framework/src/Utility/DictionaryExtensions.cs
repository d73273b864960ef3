using System.Collections.Generic;

namespace TAP.Utility
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// The value under the key; a missing key gives default(TValue) when defaultIfMissing is
        /// true, else KeyNotFoundException.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, bool defaultIfMissing)
        {
            TValue value;
            if (dictionary.TryGetValue(key, out value) || defaultIfMissing)
                return value;
            throw new KeyNotFoundException(string.Format("The key {0} is not in the dictionary", key));
        }
    }
}
