using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// The client's forms of the engine's CollectionExtensions. They take collections, not any
    /// sequence, so that a file that uses both namespaces binds to these without ambiguity.
    /// </summary>
    public static class RichCollection
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this IReadOnlyCollection<T> source)
        {
            return null == source || 0 == source.Count;
        }

        public static int CountSafe<T>(this IReadOnlyCollection<T> source)
        {
            return null == source ? 0 : source.Count;
        }

        /// <summary>
        /// An empty or null sequence gives default(T).
        /// </summary>
        public static T RandomElement<T>(this IEnumerable<T> source)
        {
            var list = source?.ToList();
            return list.IsNullOrEmpty() ? default(T) : list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// The strings joined with nothing between them.
        /// </summary>
        public static string AsString(this IEnumerable<string> source)
        {
            return source.AsString(string.Empty);
        }
    }
}
