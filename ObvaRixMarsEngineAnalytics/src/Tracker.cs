/*
 * Accumulates integer counters for each player. One table is keyed by counter key, and a second is
 * keyed by the player who dealt incoming damage. Both share the same increment and read helpers,
 * and a missing entry reads as 0.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Tracker
    {
        /// <summary>
        /// The outer key is the player identity, and the inner keys are Keys constants.
        /// </summary>
        private readonly Dictionary<byte, Dictionary<int, int>> keys = new Dictionary<byte, Dictionary<int, int>>();

        public void Increment(byte identity, int key, int value = 1)
        {
            IncrementImpl(identity, key, value, keys);
        }

        public int Get(byte identity, int key)
        {
            return GetImpl(identity, key, keys);
        }

        /// <summary>
        /// The outer key is the receiving player, and the inner key is the player who dealt the
        /// damage, not a Keys constant.
        /// </summary>
        private readonly Dictionary<byte, Dictionary<int, int>> incomeDamage =
            new Dictionary<byte, Dictionary<int, int>>();

        public void IncrementIncome(byte receiver, byte emitter, int value)
        {
            IncrementImpl(receiver, emitter, value, incomeDamage);
        }

        public int GetIncome(byte receiver, byte emitter)
        {
            return GetImpl(receiver, emitter, incomeDamage);
        }

        /// <summary>
        /// A key with no matching constant maps to an empty name, so two such keys in one store
        /// make ToDictionary throw.
        /// </summary>
        public Dictionary<string, int> ValuesOf(byte identity)
        {
            var store = keys.GetSafe(identity);

            return null != store
                ? store.ToDictionary(p => Keys.AsString(p.Key), p => p.Value)
                : new Dictionary<string, int>();
        }

        private static void IncrementImpl(
            byte identity,
            int key,
            int value,
            Dictionary<byte, Dictionary<int, int>> store
        )
        {
            // The first counter for a player creates their inner dictionary with the value already
            // stored.
            if (!store.ContainsKey(identity))
            {
                store[identity] = new Dictionary<int, int>
                {
                    [key] = value,
                };

                return;
            }

            // An existing counter is added to, and a new one starts at the given value.
            var sub = store[identity];
            if (sub.ContainsKey(key))
            {
                store[identity][key] += value;
            }
            else
            {
                store[identity][key] = value;
            }
        }

        private static int GetImpl(byte identity, int key, Dictionary<byte, Dictionary<int, int>> store)
        {
            var sub = store.GetSafe(identity);

            // A missing player or key reads as 0, which the rule sets rely on for players who did
            // nothing.
            return sub?.ContainsKey(key) == true ? sub[key] : 0;
        }
    }
}
