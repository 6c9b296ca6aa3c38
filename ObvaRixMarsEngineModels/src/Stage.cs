/*
 * Describes one zone stage read from JSON: its center data, radius, timing and damage.
 * StageExtensions compares the three time fields with the world clock in seconds to decide when
 * shrinking starts and how far it has gone. ZoneDefines uses Point, SquareWidth, SquareDirection,
 * FixedAxis and AxisDirection to place the stage relative to the previous one.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models
{
    public class Stage : IJsonSerializable
    {
        [UsedImplicitly]
        private Stage()
        {
        }

        [JsonProperty("id")] public string Id { get; private set; }
        [JsonProperty("radius")] public float Radius { get; private set; }
        [JsonProperty("starts_after")] public long StartsAfter { get; private set; }
        [JsonProperty("shrinks_after")] public long ShrinksAfter { get; private set; }
        [JsonProperty("ends_after")] public long EndsAfter { get; private set; }
        [JsonProperty("damage_delay")] public float DamageDelay { get; private set; }
        [JsonProperty("damage")] public float Damage { get; private set; }
        [JsonProperty("point")] public UnitPoint Point { get; private set; }
        [JsonProperty("square_width")] public float SquareWidth { get; private set; }
        [JsonProperty("square_direction")] public float SquareDirection { get; private set; }
        [JsonProperty("fixed_axis")] public bool FixedAxis { get; private set; }
        [JsonProperty("axis_direction")] public bool AxisDirection { get; private set; }
    }
}
