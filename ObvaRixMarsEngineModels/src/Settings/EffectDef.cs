/*
 * Definition of one effect, read from JSON. It holds an int id, stacking and duration numbers, a
 * target, the parameter it acts on, a kind and a value. The string constants list target and kind
 * values for comparing against Target and Kind.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class EffectDef : IJsonSerializable
    {
        /// <summary>
        /// These are matched against Target as exact, case-sensitive strings.
        /// </summary>
        public const string TargetSelf = "self";
        public const string TargetEnemy = "enemy";

        /// <summary>
        /// These are matched against Kind, which is read from the JSON "type" key.
        /// </summary>
        public const string TypeValue = "value";
        public const string TypeMultiply = "multiply";

        /// <summary>
        /// Private, so instances come only from Json.NET deserialization.
        /// </summary>
        private EffectDef() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("stack_size")]
        public int StackSize { get; private set; }

        [JsonProperty("duration")]
        public int Duration { get; private set; }

        [JsonProperty("target")]
        public string Target { get; private set; }

        [JsonProperty("parameter")]
        public string Parameter { get; private set; }

        [JsonProperty("type")]
        public string Kind { get; private set; }

        [JsonProperty("value")]
        public float Value { get; private set; }
    }
}
