/*
 * Gives each player an honor score from 0 to 5 through a single rule. The tiers are tested from
 * five down to zero, and the first tier that matches sets the count. Each middle tier counts how
 * many of its four criteria hold and needs a minimum number of them.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Engine.Analytics
{
    /// <summary>
    /// The score is returned as the Times of the rule, and its Result equals that score because the
    /// weight is 1.
    /// </summary>
    public class Honor : Rules
    {
        protected override IEnumerable<Rule> RulesDef => new List<Rule>
        {
            new Rule(
                1,
                "Honor",
                1,
                (identity, tracker, kills, rule) =>
                {
                    // A player who matches no tier keeps the default of 1.
                    var result = 1;
                    if (FivePoints(identity, tracker, kills))
                    {
                        result = 5;
                    }
                    else if (FourPoints(identity, tracker, kills))
                    {
                        result = 4;
                    }
                    else if (ThreePoints(identity, tracker, kills))
                    {
                        result = 3;
                    }
                    else if (TwoPoints(identity, tracker, kills))
                    {
                        result = 2;
                    }
                    else if (OnePoints(identity, tracker, kills))
                    {
                        // This branch sets the same value as the default, but matching it stops
                        // the ZeroPoints test from running.
                        result = 1;
                    }
                    else if (ZeroPoints(identity, tracker, kills))
                    {
                        // A score of 0 is only reachable when every higher tier has failed.
                        result = 0;
                    }

                    return rule.Copy(result);
                }
            ),
        };

        private static bool ZeroPoints(byte identity, Tracker tracker, Kills kills)
        {
            // All four must hold: a distance under 50, no Position or Take counter, and a
            // finishing place in the last two.
            var conditions = tracker.Get(identity, Keys.Distance) < 50
                             && tracker.Get(identity, Keys.Position) <= 0
                             && tracker.Get(identity, Keys.Take) <= 0
                             && (kills.PositionOf(identity) == kills.ActorsCount || kills.PositionOf(identity) == kills.ActorsCount - 1);

            return conditions;
        }

        private static bool OnePoints(byte identity, Tracker tracker, Kills kills)
        {
            // Each condition adds 1, and at least 2 of the 4 must hold. The last condition counts
            // when the player finished outside the last two places.
            var conditions = new List<int>
            {
                tracker.Get(identity, Keys.Distance) > 50 ? 1 : 0,
                0 != tracker.Get(identity, Keys.Position) ? 1 : 0,
                tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0,
                kills.PositionOf(identity) == kills.ActorsCount || kills.PositionOf(identity) == kills.ActorsCount - 1 ? 0 : 1,
            };

            return conditions.Sum() >= 2;
        }

        private static bool TwoPoints(byte identity, Tracker tracker, Kills kills)
        {
            // The first condition compares place against the player count, so 6th of 8 gives 6 / 8
            // = 0.75 and counts. Lifetime is converted from milliseconds to seconds, so 90 means a
            // minute and a half.
            var conditions = new List<int>
            {
                (float) kills.PositionOf(identity) / kills.ActorsCount >= 0.75f ? 1 : 0,
                kills.KillsOf(identity) > 0 ? 1 : 0,
                tracker.Get(identity, Keys.Damage) >= 500 ? 1 : 0,
                kills.LifeTimeOf(identity) / 1000 >= 90 ? 1 : 0,
            };

            return conditions.Sum() >= 2;
        }

        private static bool ThreePoints(byte identity, Tracker tracker, Kills kills)
        {
            // This tier has stricter limits than TwoPoints (half the field, 1500 damage, 180
            // seconds) and needs 3 of the 4.
            var conditions = new List<int>
            {
                (float) kills.PositionOf(identity) / kills.ActorsCount >= 0.5f ? 1 : 0,
                kills.KillsOf(identity) >= 1 ? 1 : 0,
                tracker.Get(identity, Keys.Damage) >= 1500 ? 1 : 0,
                kills.LifeTimeOf(identity) / 1000 >= 180 ? 1 : 0,
            };

            return conditions.Sum() >= 3;
        }

        private static bool FourPoints(byte identity, Tracker tracker, Kills kills)
        {
            // This tier needs 3 of the following: a top-three place, two kills, 2000 damage and
            // four minutes alive.
            var conditions = new List<int>
            {
                kills.PositionOf(identity) <= 3 ? 1 : 0,
                kills.KillsOf(identity) >= 2 ? 1 : 0,
                tracker.Get(identity, Keys.Damage) >= 2000 ? 1 : 0,
                kills.LifeTimeOf(identity) / 1000 >= 240 ? 1 : 0,
            };

            return conditions.Sum() >= 3;
        }

        /// <summary>
        /// First place always qualifies in coop, but outside coop it also needs at least one kill.
        /// </summary>
        private static bool FivePoints(byte identity, Tracker tracker, Kills kills) => 
            1 == kills.PositionOf(identity) && (kills.KillsOf(identity) > 0 || kills.IsCoop);
    }


    public class HonorDef
    {
        public int IdPoint { get; private set; }
        public int DistancePoint { get; private set; }
        public int DamagePoint { get; private set; }
        public int KillsPoint { get; private set; }
        public int AssemblePoint { get; private set; }
        public int TimePoint { get; private set; }
    }
}
