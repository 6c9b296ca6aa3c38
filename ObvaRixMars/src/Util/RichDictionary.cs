/*
 * Null-tolerant lookups and updates for generic dictionaries, plus entry-by-entry equality and
 * shallow copying for Photon Hashtables.
 */
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Util
{
    public static class RichDictionary
    {
        public static bool ContainsKeySafe<T, V>(this Dictionary<T, V> dictionary, T key)
        {
            return null != dictionary && dictionary.ContainsKey(key);
        }


        /// <summary>
        /// Overwrites an existing key. When the dictionary is null, a new one holding only this
        /// pair is returned, so callers must keep the return value.
        /// </summary>
        public static Dictionary<T, V> PutSafe<T, V>(this Dictionary<T, V> dictionary, T key, V value)
        {            
            if (null != dictionary)
            {
                dictionary[key] = value;
                return dictionary;
            }
            return new Dictionary<T, V> { {key ,value} };
        }

        public static V GetSafe<T, V>(this Dictionary<T, V> dictionary, T key)
        {
            // Checked first because Dictionary.ContainsKey throws on a null key.
            if (null == key)
                return default(V);

            return null != dictionary && dictionary.ContainsKeySafe(key)
                     ? dictionary[key]
                     : default(V);
        }

       

        /// <summary>
        /// Two tables are equal when their counts match and every key of first exists in second
        /// with an Equals-equal value. A null value matches only a null. Throws if either table is
        /// null.
        /// </summary>
        public static bool EqualsUnsafe(this Hashtable first, Hashtable second)
        {
            if (first.Count != second.Count) return false;
            return first.All(pair => null != pair.Value
                    ? second.ContainsKey(pair.Key) && second[pair.Key].Equals(pair.Value)
                    : second.ContainsKey(pair.Key) && null == second[pair.Key]);

        }

        public static Hashtable CloneUnsafe(this Hashtable that)
        {
            var clone = new Hashtable();
            foreach (var key in that.Keys) //do not modify the collection, while enumerate
                clone[key] = that[key];
            return clone;
        }
    }
}
