/*
 * Holds one power level row from JSON (level id, minimum power points and XP, health, and soft,
 * hard and medkit rewards); private constructor and setters leave deserialization as the only way
 * to fill it.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    /// <summary>
    /// One player power level with its thresholds, health and rewards.
    /// </summary>
    public class PowerLevel : IJsonSerializable
    {
        /// <summary>
        /// Private, so only the JSON serializer builds instances.
        /// </summary>
        private PowerLevel()
        {
        }

        [JsonProperty("level_id")]
        public int LevelId { get; private set; }

        [JsonProperty("min_power_points")]
        public int MinPowerPoints { get; private set; }
        [JsonProperty("min_xp")]
        public int MinXp { get; private set; }

        [JsonProperty("health")]
        public int Health { get; private set; }

        [JsonProperty("reward_soft")]
        public int RewardSoft { get; private set; }
        [JsonProperty("reward_hard")]
        public int RewardHard { get; private set; }
        [JsonProperty("reward_medkit")]
        public int RewardMedkit { get; private set; }
    }
}
