/*
 * Wraps the Photon load-balancing client so connection status changes can be observed as a UniRx
 * stream, with optional traffic statistics and full debug output. The constructor selects UDP and
 * an optional master server address. Each OnStatusChanged call is handled by the base client first
 * and then pushed to StatusListener subscribers. Extension helpers read the byte array stored
 * under event parameter 245, and compare or copy Photon hashtables by converting them to
 * dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using ObvaRix.Mars.Engine.Utils;
using UniRx;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ObvaRix.Mars.Engine.Wire
{
    /// <summary>
    /// Обёртка над LoadBalancingClient.
    /// </summary>
    public class Client : LoadBalancingClient
    {
        /// <summary>
        /// Backs StatusListener, which is exposed only as IObservable, so outside code can
        /// subscribe but cannot push statuses.
        /// </summary>
        private readonly ISubject<StatusCode> statusListener = new Subject<StatusCode>();
        private readonly string prefix;
        private readonly bool debug;

        /// <summary>
        /// A null or empty addr keeps the base client's default master server address. With debug
        /// false, traffic stats and debug output stay at their defaults.
        /// </summary>
        public Client(bool debug, string addr = null, string prefix = null)
            : base(ConnectionProtocol.Udp)
        {
            this.debug = debug;
            this.prefix = prefix;
            if (!string.IsNullOrEmpty(addr))
                MasterServerAddress = addr;
            if (!debug) return;
            loadBalancingPeer.TrafficStatsEnabled = true;
            loadBalancingPeer.DebugOut = DebugLevel.ALL;
        }

        public override void OnStatusChanged(StatusCode statusCode)
        {
            // Base handling runs before subscribers are notified, so they see the client's state
            // after the change has been applied.
            base.OnStatusChanged(statusCode);
            statusListener.OnNext(statusCode);
        }

        public override void DebugReturn(DebugLevel level, string message)
        {
            base.DebugReturn(level, message);
            if (!debug) return;

            var ldbsStr = $"ldbs: {loadBalancingPeer.TrafficStatsGameLevel.LongestDeltaBetweenSending}";
            var ldbdStr = $"ldbd: {loadBalancingPeer.TrafficStatsGameLevel.LongestDeltaBetweenDispatching}";
            var dbgStr = $"{ldbsStr} {ldbdStr}";
            var infix = prefix.IsNullOrEmpty() ? "" : $"-{prefix}";
        }

        public IObservable<StatusCode> StatusListener => statusListener;
    }

    public static class PhotonExtensions
    {
        /// <summary>
        /// Returns an empty array instead of null when parameters are missing, lack key 245, or
        /// hold a non-byte-array value under that key.
        /// </summary>
        public static byte[] GetBytes(this EventData e)
        {
            var dict = e.Parameters;
            if (!dict.IsNullOrEmpty() && dict.ContainsKey(245))
                return (dict[245] as byte[]) ?? new byte[0];
            return new byte[0];
        }
    }

    public static class HashtableExtentions
    {
        public static Dictionary<A, B> AsDictionary<A, B>(this Hashtable table)
        {
            // Casts every key and value, so an entry of another type throws InvalidCastException.
            return table.Cast<DictionaryEntry>().ToDictionary(kvp => (A) kvp.Key, kvp => (B) kvp.Value);
        }

        public static bool EqualsUnsafe(this Hashtable first, Hashtable second)
        {
            // With equal counts, finding every key of first in second proves the key sets match,
            // so a one-way check is enough. Values compare with Equals, so arrays match only by
            // reference.
            if (first.Count != second.Count) return false;

            var firstDictionary = first.AsDictionary<object, object>();
            var secondDictionary = second.AsDictionary<object, object>();

            return firstDictionary.All(pair =>
            {
                if (pair.Value == null)
                    return secondDictionary.ContainsKey(pair.Key) && (secondDictionary[pair.Key] == null);

                return secondDictionary.ContainsKey(pair.Key)
                       && secondDictionary[pair.Key].Equals(pair.Value);
            });
        }

        /// <summary>
        /// Shallow copy: keys and values are shared with the source, so mutable values such as
        /// arrays stay linked between the two tables.
        /// </summary>
        public static Hashtable CloneUnsafe(this Hashtable that)
        {
            var dict = that.AsDictionary<object, object>();

            var output = new Hashtable();

            foreach (var pair in dict) output[pair.Key] = pair.Value;

            return output;
        }
    }
}
