// Stand-in of the realtime client library's Hashtable (Photon stand-in). It enumerates as
// KeyValuePair<object, object> through IEnumerable<T> and as DictionaryEntry through the non-generic
// IEnumerable (Cast<DictionaryEntry>()), the two ways its callers read it.
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>, IEnumerable
    {
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IDictionary) this).GetEnumerator();
        }
    }
}
