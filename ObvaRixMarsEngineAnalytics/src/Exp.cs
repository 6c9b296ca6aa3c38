/*
 * Scores a player's match through ten weighted rules. Each rule's factory turns counters from
 * Tracker and facts from Kills into a count, and Rules.Apply returns copies of the rules whose
 * Result is the ceiling of weight times count. For example, 2500 damage gives a count of 2500 /
 * 1000 = 2 for rule 2, which with weight 2 scores 4.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaRix.Mars.Engine.Analytics
{
    /// <summary>
    /// At most one of the three placement rules can give a count of 1, because PositionOf returns a
    /// single value.
    /// </summary>
    public class Exp : Rules
    {
        /// <summary>
        /// A new list is built on every read, and Apply returns results in this order. Rule 5
        /// counts 1 for any kill total above zero, not just the first kill.
        /// </summary>
        protected override IEnumerable<Rule> RulesDef =>
            new List<Rule>
            {
                new Rule(1, "Assemble item", 2, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Assemble))),
                new Rule(2, "Deal 1000 damage", 2, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) / 1000)),
                new Rule(3, "Eliminate the enemy", 3, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity))),
                new Rule(4, "Survive one minute", 1, (identity, tracker, kills, rule) => rule.Copy((int) (kills.LifeTimeOf(identity) / 60 / 1000))),
                new Rule(5, "Take first elimination", 2, (identity, tracker, kills, rule) => rule.Copy(0 == kills.KillsOf(identity) ? 0 : 1)),
                new Rule(6, "Deal any damage", 2, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0)),
                new Rule(7, "Take any item", 2, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Take) > 0 ? 1 : 0)),
                new Rule(8, "Survive till 1-st place", 12, (identity, tracker, kills, rule) => rule.Copy(1 == kills.PositionOf(identity) ? 1 : 0)),
                new Rule(9, "Survive till 2-nd place", 10, (identity, tracker, kills, rule) => rule.Copy(2 == kills.PositionOf(identity) ? 1 : 0)),
                new Rule(10, "Survive till 3-rd place", 8, (identity, tracker, kills, rule) => rule.Copy(3 == kills.PositionOf(identity) ? 1 : 0)),
            };
    }
}
