/*
 * Base for rule sets: a subclass supplies RulesDef, and Apply runs each rule's Factory once for
 * every actor, giving each player a list of results. SumOf adds up the Result values in one
 * player's list.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tracking
{
    public abstract class Rules
    {
        public abstract List<Rule> RulesDef { get; }

        public Dictionary<byte, List<Rule>> Apply(Tracker tracker, Kills kills, Dictionary<byte, Actor> actors)
        {
            var result = new Dictionary<byte, List<Rule>>();
            
            foreach (var item in actors)
            {
                var identity = item.Key;
                var rules = RulesDef.Select(rule => rule.Factory(identity, tracker, kills, rule)).ToList();

                result[identity] = rules;
            }

            return result;
        }
    }

    public static class RichRules
    {    
        public static int SumOf(this Dictionary<byte, List<Rule>> rules, byte identity)
        {
            var player = rules.GetSafe(identity);
            // When GetSafe yields null for the player, the total is 0.
            return player?.Select(r => r.Result).Sum() ?? 0;
        }
    }
}
