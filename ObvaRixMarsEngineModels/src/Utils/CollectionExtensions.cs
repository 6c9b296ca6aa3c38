/*
 * Null-tolerant helpers for dictionaries and sequences.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Engine.Utils
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A null dictionary, a null key or an absent key gives default(V).
        /// </summary>
        public static V GetSafe<K, V>(this Dictionary<K, V> dictionary, K key)
        {
            // Checked first because TryGetValue throws on a null key.
            if (null == dictionary || null == key)
                return default(V);

            return dictionary.TryGetValue(key, out var value) ? value : default(V);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops at the first element.
            return null == source || !source.Any();
        }

        public static int CountSafe<T>(this IEnumerable<T> source)
        {
            // Count() walks the whole sequence when the source is not a collection.
            return null == source ? 0 : source.Count();
        }

        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source)
        {
            return (source ?? Enumerable.Empty<T>()).Where(item => null != item);
        }

        public static string AsString(this IEnumerable<string> source, string separator)
        {
            // A null source gives an empty string. string.Join writes null items as empty strings.
            return null == source ? string.Empty : string.Join(separator, source);
        }
    }
}
