/*
 * Defines a weighted, counted rule and the base class for rule sets. Apply calls each rule's
 * factory, and the factory returns a copy with the count filled in. SumOf adds up the rounded
 * results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Rule
    {
        private Rule() { }
        /// <summary>
        /// Every rule passed to Apply needs a factory, because Apply invokes it directly.
        /// </summary>
        public Rule(int id, string text, float yields, Func<byte, Tracker, Kills, Rule, Rule> factory = null, int times = 0) 
            => (Id, Text, Yields, Factory, Times) = (id, text, yields, factory, times);

        public int Id { get; private set; }

        public string Text { get; private set; }

        public float Yields { get; private set; }

        public Func<byte, Tracker, Kills, Rule, Rule> Factory { get; private set; }

        public int Times { get; private set; }

        /// <summary>
        /// The product is rounded up, so a weight of 1.5 and a count of 3 gives 4.5, which becomes
        /// 5. A weight of 0 always gives 0.
        /// </summary>
        public int Result => (int) Math.Ceiling(Yields * Times);

        /// <summary>
        /// The copy keeps the factory, so a result can still be applied again.
        /// </summary>
        public Rule Copy(int times) => new Rule(Id, Text, Yields, Factory, times);

        public Dictionary<string, string> Details => new Dictionary<string, string>
        {
            ["id"] = Id.ToString(),
            ["text"] = Text,
            ["yields"] = Yields.ToString(CultureInfo.InvariantCulture),
            ["times"] = Times.ToString(),
        };
    }

    public abstract class Rules
    {
        protected abstract IEnumerable<Rule> RulesDef { get; }

        /// <summary>
        /// ToList runs every factory immediately, so the result does not change when it is
        /// enumerated again later.
        /// </summary>
        public IEnumerable<Rule> Apply(byte identity, Tracker tracker, Kills kills) =>
            RulesDef.Select(rule => rule.Factory(identity, tracker, kills, rule)).ToList();
    }

    public static class RichRules
    {
        public static int SumOf(this IEnumerable<Rule> rules)
        {
            return rules.Select(r => r.Result).Sum();
        }
    }
}
