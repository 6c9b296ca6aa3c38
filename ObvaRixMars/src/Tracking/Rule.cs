/*
 * Pairs a rule's id and text with a yield per occurrence and an occurrence count. Factory turns
 * the template into a counted copy through Copy, and Result multiplies yield by count and rounds
 * up: a yield of 1.5 with 3 times gives 4.5, which becomes 5.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Tracking
{
    public class Rule
    {
        /// <summary>
        /// The private constructor lets Newtonsoft.Json create instances when deserializing.
        /// </summary>
        [UsedImplicitly]
        private Rule()
        {
        }

        public Rule(int id, string text, float yields, Func<byte, Tracker, Kills, Rule, Rule> factory = null, int times = 0)
        {
            Id = id;
            Text = text;
            Yields = yields;
            Factory = factory;
            Times = times;
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        /// <summary>
        /// within <see cref="Times"/>
        /// </summary>
        [JsonProperty("yields")]
        public float Yields { get; private set; }

        /// <summary>
        /// Marked JsonIgnore, so Factory is not serialized and a deserialized Rule has no Factory.
        /// </summary>
        [JsonIgnore]
        public Func<byte, Tracker, Kills, Rule, Rule> Factory { get; private set; }

        [JsonProperty("times")]
        public int Times { get; private set; }

        [JsonIgnore]
        public int Result => (int) Math.Ceiling(Yields * Times);

        public Rule Copy(int times)
        {
            return new Rule(Id, Text, Yields, Factory, times);
        }
    }
}
