/*
 * Defines ten rules, each pairing an id, a description and a float with a lambda that reads the
 * player's Tracker counters or kill and position data and passes a count to rule.Copy. Some rules
 * count multiples, such as thousands of damage or minutes alive, and the rest produce 0 or 1
 * flags.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    /// <summary>
    /// Counts truncate: 2500 damage gives 2 for rule 2, and a LifeTimeOf of 125000 gives
    /// 125000/60/1000, truncated to 2, for rule 4. Rule 5 gives 1 whenever KillsOf is nonzero.
    /// </summary>
    public class Exp : Rules
    {
        /// <summary>
        /// Builds a new list on every read, so callers never share Rule instances between matches.
        /// </summary>
        public override List<Rule> RulesDef => new List<Rule>
        {
            new Rule(1, "Assemble item", 2f, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Assemble))),
            new Rule(2, "Deal 1000 damage", 2f, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage)/1000)),
            new Rule(3, "Eliminate the enemy", 3f, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity))),
            new Rule(4, "Survive one minute", 1f, (identity, tracker, kills, rule) => rule.Copy((int) (kills.LifeTimeOf(identity)/60/1000))),
            new Rule(5, "Take first elimination", 2f, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity) == 0 ? 0 : 1)),
            new Rule(6, "Deal any damage", 2f, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0)),
            new Rule(7, "Take any item", 2f, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Take) > 0 ? 1 : 0)),
            new Rule(8, "Survive till 1-st place", 12f, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 1 ? 1 : 0)),
            new Rule(9, "Survive till 2-nd place", 10f, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 2 ? 1 : 0)),
            new Rule(10, "Survive till 3-rd place", 8f, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 3 ? 1 : 0)),
        };
    }
}
