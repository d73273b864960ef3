/*
 * Lets sets, dictionaries and Distinct compare items by one key taken from each item, rather than
 * by the items themselves.
 */
using System;
using System.Collections.Generic;

namespace TAP.Infrastructure.Collections.Generic
{
    /// <summary>
    /// Compares items by a key taken from each.
    /// </summary>
    public class GeneralEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        private readonly Func<T, TKey> _key;

        public GeneralEqualityComparer(Func<T, TKey> key)
        {
            _key = key;
        }

        public bool Equals(T x, T y)
        {
            return EqualityComparer<TKey>.Default.Equals(_key(x), _key(y));
        }

        public int GetHashCode(T obj)
        {
            var key = _key(obj);
            // A null key hashes to 0. Two items with null keys are equal under Equals, so they
            // must hash alike.
            return key == null ? 0 : key.GetHashCode();
        }
    }
}
