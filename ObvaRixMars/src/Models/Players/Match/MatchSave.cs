/*
 * Request and response models for saving a match. MatchSaveForward sends the finishing place, and
 * MachSaveDef extends AuthResult with the "reward" object, which is read into RewardsDef.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Players.Match
{
    public class MatchSaveForward : IJsonSerializable
    {
        [JsonProperty("place")]
        public int Place { get; set; }
    }

    public class MachSaveDef : AuthResult
    {
        private MachSaveDef()
        {
        }

        [JsonProperty("reward")]
        public RewardsDef Rewards { get; private set; }
    }

    public class RewardsDef : IJsonSerializable
    {
        private RewardsDef()
        {
        }

        /// <summary>
        /// JSON keys differ from property names here: "xp" fills Experience and "points" fills
        /// VictoryPoints. A key that no longer matches is ignored by default and leaves the
        /// property at 0.
        /// </summary>
        [JsonProperty("xp")]
        public int Experience { get; private set; }

        [JsonProperty("points")]
        public int VictoryPoints { get; private set; }

        [JsonProperty("soft")]
        public long Soft { get; private set; }

        [JsonProperty("hard")]
        public long Hard { get; private set; }

        [JsonProperty("health")]
        public int Health { get; private set; }

        [JsonProperty("equipments")]
        public IEnumerable<PlayerEquipmentDef> Equipments { get; private set; }
    }
}
