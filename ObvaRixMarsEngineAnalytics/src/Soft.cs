/*
 * A rule set with lighter weights than Exp. Its rules score damage, kills, survival time, item
 * pickups and the top three places.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Soft : Rules
    {
        /// <summary>
        /// Rule 6 counts every item taken, but its weight is 0, so it adds nothing to SumOf and
        /// only shows in Details. A first-place finish with one kill, 2000 damage and five minutes
        /// alive sums to 2 + 2 + 5 + 2 + 1 + 0 + 5 = 17.
        /// </summary>
        protected override IEnumerable<Rule> RulesDef =>
            new List<Rule>
            {
                new Rule(1, "Deal 1000 damage", 1, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) / 1000)),
                new Rule(2, "Eliminate the enemy", 2, (identity, tracker, kills, rule) => rule.Copy(kills.KillsOf(identity))),
                new Rule(3, "Survive one minute", 1, (identity, tracker, kills, rule) => rule.Copy((int) (kills.LifeTimeOf(identity) / 60 / 1000))),
                new Rule(4, "Take first elimination", 2, (identity, tracker, kills, rule) => rule.Copy(0 == kills.KillsOf(identity) ? 0 : 1)),
                new Rule(5, "Deal any damage", 1, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Damage) > 0 ? 1 : 0)),
                new Rule(6, "Take any item", 0, (identity, tracker, kills, rule) => rule.Copy(tracker.Get(identity, Keys.Take))),
                new Rule(7, "Survive till 1-st place", 5, (identity, tracker, kills, rule) => rule.Copy(1 == kills.PositionOf(identity) ? 1 : 0)),
                new Rule(8, "Survive till 2-nd place", 3, (identity, tracker, kills, rule) => rule.Copy(2 == kills.PositionOf(identity) ? 1 : 0)),
                new Rule(9, "Survive till 3-rd place", 2, (identity, tracker, kills, rule) => rule.Copy(3 == kills.PositionOf(identity) ? 1 : 0)),
            };
    }
}
