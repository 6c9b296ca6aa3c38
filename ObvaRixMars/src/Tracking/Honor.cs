/*
 * Scores a player's honor from 0 to 5 using tracked stats and kill history. The single rule's
 * factory tests tiers from highest to lowest, and the first tier that passes fixes the score; if
 * none passes, the score stays 1. Each tier check reads counters from Tracker and position, kills
 * and lifetime from Kills. Both must hold the current match's data when Rules.Apply calls the
 * factory.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    public class Honor : Rules
    {
        /// <summary>
        /// A fresh list and rule are built on every read of this property, and Rules.Apply reads it
        /// once per actor.
        /// </summary>
        public override List<Rule> RulesDef => new List<Rule>
        {
            new Rule(1, "Honor", 1f, (identity, tracker, kills, rule) =>
            {
                // This default is used when no tier check below passes, so a player who fails
                // every check still gets 1 rather than 0.
                var result = 1;
                // Order matters: a player who meets several tiers gets the highest. For example,
                // position 1 returns 5 without the other checks running.
                if (fivePoints(identity, tracker, kills))
                {
                    result = 5;
                }
                else if (fourPoints(identity, tracker, kills))
                {
                    result = 4;
                }
                else if (threePoints(identity, tracker, kills))
                {
                    result = 3;
                }
                else if (twoPoints(identity, tracker, kills))
                {
                    result = 2;
                }
                else if (onePoints(identity, tracker, kills))
                {
                    result = 1;
                }
                else if (zeroPoints(identity, tracker, kills))
                {
                    result = 0;
                }

                // The chosen score goes to the rule's Copy, and its return value is what
                // Rules.Apply stores for this player.
                return rule.Copy(result);
            })
        };

        /// <summary>
        /// Needs all four: Distance under 50, no Land, no items, and one of the last two
        /// places.
        /// </summary>
        private bool zeroPoints(byte identity, Tracker tracker, Kills kills)
        {
            // This bound is strict, so exactly 50 passes here, while onePoints needs more than 50;
            // a Distance of 50 therefore counts toward neither.
            var shortDistance = tracker.Get(identity, Keys.Distance) < 50;
            var notLanded = tracker.Get(identity, Keys.Land) <= 0;
            var noItem = tracker.Get(identity, Keys.Take) <= 0;
            // Position counts down from ActorsCount, so the first actor killed gets ActorsCount
            // and the second gets ActorsCount - 1. With no kills recorded, every living player has
            // position ActorsCount and matches here too.
            var lastPositions = kills.PositionOf(identity) == kills.ActorsCount ||
                                kills.PositionOf(identity) == kills.ActorsCount - 1;

            return shortDistance && notLanded && noItem && lastPositions;
        }

        private bool onePoints(byte identity, Tracker tracker, Kills kills)
        {
            // Each entry is 1 for a met criterion. Land counts when nonzero, so a negative value
            // also scores, and position scores when the player is not among the last two.
            var sum = new List<int>
            {
                tracker.Get(identity, Keys.Distance) > 50 ? 1 : 0,
                tracker.Get(identity, Keys.Land) == 0 ? 0 : 1,
                tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0,
                kills.PositionOf(identity) == kills.ActorsCount || kills.PositionOf(identity) == kills.ActorsCount - 1 ? 0 : 1
            }.Sum();
            
            // For example, Distance above 50 plus any damage dealt gives a sum of 2, which is
            // enough.
            return sum >= 2;
        }

        /// <summary>
        /// Four of six criteria: position ratio, a kill, 1000 damage, 200 Distance, one
        /// AssembleWeapon, and 90 seconds alive.
        /// </summary>
        private bool twoPoints(byte identity, Tracker tracker, Kills kills)
        {
            // The float cast matters because in integer division 5 / 10 would be 0. With 10
            // actors, position 5 gives 0.5 and scores, while position 4 gives 0.4 and does not.
            var posValue = (float)kills.PositionOf(identity)/ kills.ActorsCount >= 0.5f ? 1 : 0;
            var killsValue = kills.KillsOf(identity) > 0 ? 1 : 0;
            var damage = tracker.Get(identity, Keys.Damage) < 1000 ? 0 : 1;
            var distance = tracker.Get(identity, Keys.Distance) < 200 ? 0 : 1;
            var assembledWeapons = tracker.Get(identity, Keys.AssembleWeapon) < 1 ? 0 : 1;
            // Integer division truncates, so a LifeTimeOf of 89999 gives 89 and fails the 90
            // check.
            var lifetime = kills.LifeTimeOf(identity)/1000 < 90 ? 0 : 1;
            
            var sum = new List<int>
            {
                posValue,
                killsValue,
                distance,
                assembledWeapons,
                damage,
                lifetime
            }.Sum();
            
            return sum >= 4;
        }

        /// <summary>
        /// Five of six criteria, with thresholds of 3000 damage, 500 Distance, two AssembleWeapon,
        /// and 180 seconds alive.
        /// </summary>
        private bool threePoints(byte identity, Tracker tracker, Kills kills)
        { 
            // With 8 actors, position 2 gives 0.25 and scores, while position 1 gives 0.125 and
            // does not.
            var posValue = (float)kills.PositionOf(identity)/ kills.ActorsCount >= 0.25f ? 1 : 0 ;
            var killsValue = kills.KillsOf(identity) < 1 ? 0 : 1;
            var damage = tracker.Get(identity, Keys.Damage) < 3000 ? 0 : 1;
            var distance = tracker.Get(identity, Keys.Distance) < 500 ? 0 : 1;
            var assembledWeapons = tracker.Get(identity, Keys.AssembleWeapon) < 2 ? 0 : 1;
            var lifetime = kills.LifeTimeOf(identity)/1000 < 180 ? 0 : 1;
            
            var sum = new List<int>
            {
                posValue,
                killsValue,
                distance,
                assembledWeapons,
                damage,
                lifetime
            }.Sum();
            
            return sum >= 5;
        }

        /// <summary>
        /// Five of six criteria: top three, two kills, 4000 damage, 500 Distance, two
        /// AssembleWeapon, and 280 seconds alive.
        /// </summary>
        private bool fourPoints(byte identity, Tracker tracker, Kills kills)
        {
            // Positions 1 to 3 score here, and any higher position scores 0.
            var posValue = kills.PositionOf(identity) > 3 ? 0 : 1;
            var killsValue = kills.KillsOf(identity) < 2 ? 0 : 1;
            var damage = tracker.Get(identity, Keys.Damage) < 4000 ? 0 : 1;
            var distance = tracker.Get(identity, Keys.Distance) < 500 ? 0 : 1;
            var assembledWeapons = tracker.Get(identity, Keys.AssembleWeapon) < 2 ? 0 : 1;
            var lifetime = kills.LifeTimeOf(identity)/1000 < 280 ? 0 : 1;

            var sum = new List<int>
            {
                posValue,
                killsValue,
                distance,
                assembledWeapons,
                damage,
                lifetime
            }.Sum();
            
            return sum >= 5;
        }

        /// <summary>
        /// With 10 actors this needs either 9 kill records with this player never a target, or this
        /// player's first appearance as a target to be the tenth record.
        /// </summary>
        private bool fivePoints(byte identity, Tracker tracker, Kills kills)
        {
            return kills.PositionOf(identity) == 1;
        }
    }
}
