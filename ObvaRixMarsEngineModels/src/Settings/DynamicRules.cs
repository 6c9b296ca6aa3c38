/*
 * Turns item-drop rules into lists of world items. Each rule's DropValue text of the form rnd(a,
 * b) is parsed into a range, a random number is drawn from it, and Generate uses that number per
 * rule Kind. For the two resource kinds it is an item count. For armor and health it is a per-item
 * value whose item count is capped by income and MaxItems. DynamicRules is the JSON array of these
 * rule definitions.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using Position = ObvaRix.Mars.Engine.Models.Packets.Position;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public static class DynamicRuleDefExtensions
    {
        /// <summary>
        /// Matches text such as "rnd(2, 5)" or "rnd(2,5)", allowing one optional whitespace after
        /// the comma. The pattern is not anchored, so it can match anywhere in the string.
        /// </summary>
        private static readonly Regex DropValueRegex = new Regex(@"rnd\(([0-9]+)\,\s?([0-9]+)\)");

        /// <summary>
        /// Returns the two parsed bounds. If the text does not match, it returns {0, 0}. A null
        /// DropValue makes Regex.Match throw, and a digit run too large for int makes int.Parse
        /// throw.
        /// </summary>
        public static int[] ParseDropValue(this DynamicRuleDef ruleDef)
        {
            Match match = DropValueRegex.Match(ruleDef.DropValue);

            // On a successful match, Groups.Count is 3 (the whole match plus two captures), so
            // only Success really decides this branch.
            if (match.Success && match.Groups.Count > 0)
            {
                int x = int.Parse(match.Groups[1].Value);
                int y = int.Parse(match.Groups[2].Value);
                return new[] { x, y };
            }
            else
            {
                // A new int[2] holds zeros, so a rule with no match yields a draw of 0 and,
                // further down, no items.
                return new int[2];
            }
        }

        public static int GenerateDropValue(this DynamicRuleDef ruleDef)
        {
            int[] range = ruleDef.ParseDropValue();
            // Unity's int Random.Range leaves out the maximum, so "rnd(2, 5)" gives 2, 3 or 4.
            // Equal bounds return that bound.
            return Random.Range(range[0], range[1]);
        }

        /// <summary>
        /// Each Kind is checked on its own. A kind that matches none of the four returns an empty
        /// list.
        /// </summary>
        public static List<WorldItem> Generate(
            this DynamicRuleDef ruleDef,
            Position origin,
            float radius,
            int incomeValue,
            Action<string> logAction)
        {
            List<WorldItem> items = new List<WorldItem>();

            if (ruleDef.Kind == "resource1")
            {
                // Here the draw is the item count, and every resource item has amount 1.
                int amount = ruleDef.GenerateDropValue();

                for (int i = 0; i < amount; i++)
                {
                    items.Add(DynamicItems.Resource1(1, origin.Nearby(radius)));
                }
            }

            if (ruleDef.Kind == "resource2")
            {
                int amount = ruleDef.GenerateDropValue();

                for (int i = 0; i < amount; i++)
                {
                    items.Add(DynamicItems.Resource2(1, origin.Nearby(radius)));
                }
            }

            if (ruleDef.Kind == "armor")
            {
                int desiredValue = ruleDef.GenerateDropValue();
                // The cast drops the fraction. For example, income 100 times Factor 0.5 gives 50.
                int incomeCapacity = (int) (incomeValue * ruleDef.Factor);

                // Continuing the example: a draw of 15 gives 50 / 15 = 3, and with MaxItems 5 that
                // makes 3 armor items worth 15 each. A draw of 0 or less gives no items and avoids
                // dividing by zero.
                int canAfford = desiredValue > 0 ? Math.Min(incomeCapacity / desiredValue, ruleDef.MaxItems) : 0;

                for (int i = 0; i < canAfford; i++)
                {
                    items.Add(DynamicItems.Armor(desiredValue, origin.Nearby(radius)));
                }
            }

            if (ruleDef.Kind == "health")
            {
                int desiredValue = ruleDef.GenerateDropValue();
                int incomeCapacity = (int) (incomeValue * ruleDef.Factor);

                // Same budget rule as armor. A draw of 15 with a capacity of 50 and MaxItems 2
                // gives 2 health items.
                int canAfford = desiredValue > 0 ? Math.Min(incomeCapacity / desiredValue, ruleDef.MaxItems) : 0;

                for (int i = 0; i < canAfford; i++)
                {
                    items.Add(DynamicItems.Health(desiredValue, origin.Nearby(radius)));
                }
            }

            return items;
        }
    }

    /// <summary>
    /// JSON wrapper around the rule array that SettingsDef reads from the "itemsRules" key.
    /// Json.NET fills it through the private constructor.
    /// </summary>
    public class DynamicRules : IJsonSerializable
    {
        [UsedImplicitly]
        private DynamicRules() { }

        [JsonProperty("rules")]
        public DynamicRuleDef[] Rules { get; private set; }
    }
}
