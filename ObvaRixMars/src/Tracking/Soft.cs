/*
 * Builds the rule set for Soft. Each rule's factory counts occurrences for one identity from
 * tracker and kill data and returns a copy with that count as Times.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Tracking
{
    public class Soft : Rules
    {
        /// <summary>
        /// A new list is built on every access. For example, 2500 damage gives 2 for the damage
        /// rule, a LifeTimeOf of 150000 gives 2 minutes, rule 6 always yields 0, and only one of
        /// the place rules 7 to 9 can match.
        /// </summary>
        public override List<Rule> RulesDef =>
            new List<Rule>
            {
                new Rule(1, "Deal 1000 damage", 1, (identity, tracker, kills, rule) =>
                    rule.Copy(tracker.Get(identity, Keys.Damage) / 1000)),
                new Rule(2, "Eliminate the enemy", 2, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity))),
                new Rule(3, "Survive one minute", 1, (identity, tracker, kills, rule) => rule.Copy((int) (kills.LifeTimeOf(identity) / 60 / 1000))),
                new Rule(4, "Take first elimination", 2, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity) == 0 ? 0 : 1)),
                new Rule(5, "Deal any damage", 1, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0)),
                new Rule(6, "Take any item", 0, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Take))),
                new Rule(7, "Survive till 1-st place", 5, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 1 ? 1 : 0)),
                new Rule(8, "Survive till 2-nd place", 3, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 2 ? 1 : 0)),
                new Rule(9, "Survive till 3-rd place", 2, (identity, tracker, kills, rule) => rule.Copy(kills.PositionOf(identity) == 3 ? 1 : 0))
            };
    }
}
