/*
 * Keeps shared per-player integer counters in two maps: running counters that Increment adds to,
 * and locked values set once by IncrementAndLock. After a key is locked for a player, both
 * increment methods ignore it, and Get returns the locked value instead of the running counter.
 * Clear empties both maps, and Values merges them into one view.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    public class Tracker
    {
        private static Tracker instance;
        public static Tracker Instance => instance ?? (instance = new Tracker());
        
        /// <summary>
        /// Running counters map player identity to key to accumulated value.
        /// </summary>
        private readonly Dictionary<byte, Dictionary<int, int>> keys = new Dictionary<byte, Dictionary<int, int>>();
        /// <summary>
        /// Fixed values per player and key; a key's presence here is what makes it locked.
        /// </summary>
        private readonly Dictionary<byte, Dictionary<int, int>> locked = new Dictionary<byte, Dictionary<int, int>>();

        private Tracker() { }

        public void Increment(byte identity, int key, int value = 1)
        {
            // Locked keys are skipped silently, so increments made after a lock are lost.
            if (!Locked(identity, key))
            {
                if (!keys.ContainsKey(identity))
                {
                    // A player's first increment creates the map holding the value itself; for
                    // example, Increment(3, k, 5) stores 5.
                    keys[identity] = new Dictionary<int, int> {{key, value}};
                }
                else
                {
                    var dict = keys[identity];
                    if (dict.ContainsKey(key))
                    {
                        // For example, two calls with the default value leave the counter at 2.
                        keys[identity][key] += value;
                    }
                    else
                    {
                        keys[identity][key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the key to the player's locked map, keeping any keys locked earlier for that
        /// player.
        /// </summary>
        public void IncrementAndLock(byte identity, int key, int value = 1)
        {
            if (!Locked(identity, key))
            {
                if (locked.GetSafe(identity) == null)
                {
                    locked[identity] = new Dictionary<int, int>();
                }
                // The value is stored as given, not added to the running counter. After a counter
                // reaches 2, locking with 7 makes Get return 7, and the 2 stays in keys unread.
                locked[identity][key] = value;
            }
        }

        public bool Locked(byte identity, int key)
        {
            if (locked.ContainsKey(identity))
            {
                var val = locked[identity];
                // The null check also covers an entry that holds a null map.
                if (val != null && val.ContainsKey(key))
                {
                    return true;
                }
            }
            
            return false;
        }

        public int Get(byte identity, int key)
        {
            // Reads the locked value when the key is locked, otherwise the unlocked counters.
            if (Locked(identity, key))
            {
                return locked[identity][key];
            }
            var dict = keys.GetSafe(identity);
            if (null != dict)
            {
                // Missing keys read as 0, the same as for a player with no counters.
                return dict.ContainsKey(key) ? dict[key] : 0;
            }

            return 0;
        }

        public void Clear()
        {
            keys.Clear();
            // Both maps are cleared, so locks do not carry over to the next use.
            locked.Clear();
        }

        /// <summary>
        /// Builds a new merged map on every read. A player in both maps gets one combined map,
        /// with locked values taking precedence.
        /// </summary>
        public Dictionary<byte, Dictionary<int, int>> Values
        {
            get
            {
                var values = new Dictionary<byte, Dictionary<int, int>>();

                // Inner maps from keys are added as the same objects. For a player with no locked
                // keys, editing the returned map therefore edits the tracker's counters.
                keys.ToList().ForEach(pair => { values.Add(pair.Key, pair.Value); });
                locked.ToList().ForEach(pair =>
                {
                    if (values.ContainsKey(pair.Key))
                    {
                        // A new map is built for players found in both maps, so the locked overlay
                        // does not write into the tracker's running counters.
                        var merged = new Dictionary<int, int>(values[pair.Key]);
                        foreach (var entry in pair.Value)
                        {
                            merged[entry.Key] = entry.Value;
                        }
                        values[pair.Key] = merged;
                    }
                    else
                    {
                        // Players who have only locked keys get the locked map object itself.
                        values.Add(pair.Key, pair.Value);
                    }
                });

                return values;
            }
        }
    }
}
