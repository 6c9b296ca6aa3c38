/*
 * Records eliminations as killer, target, item and time entries, and derives place, kill count,
 * killer and lifetime from that list. The player count, coop mode and ally state come from
 * IActorsProvider, and time comes from ITimeProvider. Track stamps each entry with the current
 * time, so it must be called when the kill happens.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Kills
    {
        /// <summary>
        /// worldStartsAt must use the same millisecond clock as timeProvider, because LifeTimeOf
        /// subtracts one from the other.
        /// </summary>
        public Kills(long worldStartsAt, IActorsProvider actorsProvider, ITimeProvider timeProvider)
        {
            this.worldStartsAt = worldStartsAt;
            this.actorsProvider = actorsProvider;
            this.timeProvider = timeProvider;
        }

        public void Track(byte killer, byte target, string itemId)
        {
            history.Add(new KillDef(killer, target, itemId, timeProvider.CurrentMillis()));
        }

        /// <summary>
        /// The result is the finishing place, where 1 is the winner.
        /// </summary>
        public int PositionOf(byte identity)
        {
            var ordered = history.OrderBy(def => def.At).ToList();
            var index = ordered
                .FindIndex(def => def.Target == identity);
            // A player eliminated at sorted index i places Count − i, so the second of 8 players
            // to fall is 7th. A surviving player places Count minus the number of eliminations, so
            // with 8 players and 5 eliminations the place is 3rd. Both results are clamped to at
            // least 1.
            var res = -1 == index ? System.Math.Max(actorsProvider.Count - ordered.Count, 1) : System.Math.Max(actorsProvider.Count - index, 1);
            // In coop, a player who would be 2nd counts as 1st while their ally is alive.
            return 2 == res && actorsProvider.IsCoop && actorsProvider.IsAllyAlive(identity) ? 1 : res;
        }

        public int KillsOf(byte identity) => history.Count(def => def.Killer == identity);

        /// <summary>
        /// The entry is the first match in insertion order. A player who was never eliminated gets
        /// 0.
        /// </summary>
        public byte KillerOf(byte identity) => history.FirstOrDefault(def => def.Target == identity)?.Killer ?? 0;

        /// <summary>
        /// The result is null for a player who was never eliminated, and DetailsOf passes that null
        /// through.
        /// </summary>
        public string KillerItemOf(byte identity) => history.FirstOrDefault(def => def.Target == identity)?.ItemId;

        public long LifeTimeOf(byte identity)
        {
            // A player who is still alive is measured up to the current time, so the value grows
            // until they are eliminated.
            var at = history.FirstOrDefault(def => def.Target == identity)?.At ?? timeProvider.CurrentMillis();
            return at - worldStartsAt;
        }

        public int ActorsCount => actorsProvider.Count;

        public bool IsCoop => actorsProvider.IsCoop;

        public Dictionary<string, string> DetailsOf(byte identity) => new Dictionary<string, string>
        {
            ["position_of"] = PositionOf(identity).ToString(),
            ["kills_of"] = KillsOf(identity).ToString(),
            ["killer_of"] = KillerOf(identity).ToString(),
            ["killer_item_of"] = KillerItemOf(identity),
            ["life_time_of"] = LifeTimeOf(identity).ToString(),
        };

        /// <summary>
        /// Returns a new time-ordered copy of all kills as string maps, in the same order that
        /// PositionOf uses.
        /// </summary>
        public List<Dictionary<string, string>> History => history
            .OrderBy(d => d.At)
            .Select(
                killDef => new Dictionary<string, string>
                {
                    ["killer"] = killDef.Killer.ToString(),
                    ["target"] = killDef.Target.ToString(),
                    ["item_id"] = killDef.ItemId,
                    ["at"] = killDef.At.ToString()
                })
            .ToList();

        public interface IActorsProvider
        {
            int Count { get; }

            bool IsCoop { get; }

            /// <summary>
            /// Only PositionOf calls this, to decide the coop rule about second place.
            /// </summary>
            bool IsAllyAlive(byte identity);
        }

        public interface ITimeProvider
        {
            long CurrentMillis();
        }

        private class KillDef
        {
            public KillDef(byte killer, byte target, string itemId, long at)
                => (Killer, Target, ItemId, At) = (killer, target, itemId, at);

            public byte Killer { get; }

            public byte Target { get; }

            public string ItemId { get; }

            public long At { get; }
        }

        private readonly long worldStartsAt;

        private readonly IActorsProvider actorsProvider;

        private readonly ITimeProvider timeProvider;

        /// <summary>
        /// Entries are only ever appended. A player listed as target more than once is found
        /// through their earliest entry.
        /// </summary>
        private readonly List<KillDef> history = new List<KillDef>();
    }
}
