/*
 * Global game settings read from JSON; each property is filled by its JsonProperty key through a
 * private setter, and a missing key leaves 0 or null.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    using Newtonsoft.Json;

    using ObvaRix.Mars.Models.Settings;

    public class CommonSettingsDef : IJsonSerializable
    {
        /// <summary>
        /// Keys mix camelCase and snake_case, so each attribute must match the server's text
        /// exactly.
        /// </summary>
        [JsonProperty("freeNicknameChangesCount")]
        public int FreeNicknameChangesCount { get; private set; }

        [JsonProperty("costForChangeNickname")]
        public int CostForChangeNickname { get; private set; }

        [JsonProperty("arena_max_players")] public int ArenaMaxPlayers { get; private set; }

        /// <summary>
        /// The arena timing keys all end in _sec and are read as whole integers.
        /// </summary>
        [JsonProperty("arena_start_time_sec")] public int ArenaStartTimeSec { get; private set; }

        [JsonProperty("arena_expiry_sec")] public int ArenaExpirySec { get; private set; }

        [JsonProperty("arena_mm_wait_sec")] public int ArenaWaitSec { get; private set; }

        [JsonProperty("shop_token_set_renew_sec")]
        public int ShopTokenSetRenewSec { get; private set; }

        /// <summary>
        /// The medkit is named by a string id, unlike the integer settings around it.
        /// </summary>
        [JsonProperty("medkit_item_id")] public string MedkitItemId { get; private set; }

        [JsonProperty("player_token_len")] public int PlayerTokenLen { get; private set; }

        [JsonProperty("player_code_len")] public int PlayerCodeLen { get; private set; }

        [JsonProperty("player_code_alphabet")] public string PlayerCodeAlphabet { get; private set; }

        [JsonProperty("player_slots_limit")] public int PlayerSlotsLimit { get; private set; }

        /// <summary>
        /// Read as a JSON array of integers; its length is not checked, and it stays null when the
        /// key is absent.
        /// </summary>
        [JsonProperty("player_points_per_place")]
        public int[] PlayerPointsPerPlace { get; private set; }

        [JsonProperty("player_spawn_box_points")]
        public int PlayerSpawnBoxPoints { get; private set; }

        [JsonProperty("player_max_points")] public int PlayerMaxPoints { get; private set; }

        [JsonProperty("player_default_soft")] public int PlayerDefaultSoft { get; private set; }

        [JsonProperty("player_default_hard")] public int PlayerDefaultHard { get; private set; }

        /// <summary>
        /// Nested arrays and objects deserialize into BlueprintDef, PlayerEquipmentDef and
        /// PlayerPreferencesDef values, each left null when its key is missing.
        /// </summary>
        [JsonProperty("player_default_cards")] public BlueprintDef[] PlayerDefaultCards { get; private set; }

        [JsonProperty("player_default_equipments")]
        public PlayerEquipmentDef[] PlayerDefaultEquipments { get; private set; }

        [JsonProperty("player_default_settings")]
        public PlayerPreferencesDef PlayerDefaultSettings { get; private set; }

        [JsonProperty("player_default_points")]
        public int PlayerDefaultPoints { get; private set; }

        [JsonProperty("player_default_power")] public int PlayerDefaultPower { get; private set; }

        [JsonProperty("player_default_xp")] public int PlayerDefaultXp { get; private set; }

        /// <summary>
        /// The version is kept as text, not parsed into a number.
        /// </summary>
        [JsonProperty("version")] public string Version { get; private set; }

        /// <summary>
        /// Default blueprints use the same PlayerEquipmentDef element type as the default
        /// equipments.
        /// </summary>
        [JsonProperty("player_default_blueprints")]
        public PlayerEquipmentDef[] PlayerDefaultBlueprints { get; private set; }

        [JsonProperty("common_card_power")] public int CommonCardPower { get; private set; }

        [JsonProperty("uncommon_card_power")] public int UncommonCardPower { get; private set; }

        [JsonProperty("rare_card_power")] public int RareCardPower { get; private set; }

        /// <summary>
        /// These camelCase keys are read apart from the arena_ keys, so MaxPlayers and
        /// ArenaMaxPlayers can hold different values.
        /// </summary>
        [JsonProperty("waitTime")] public int WaitTime { get; private set; }

        [JsonProperty("startTime")] public int StartTime { get; private set; }

        [JsonProperty("searchTime")] public int SearchTime { get; private set; }

        [JsonProperty("maxPlayers")] public int MaxPlayers { get; private set; }

        [JsonProperty("minPlayers")] public int MinPlayers { get; private set; }

        /// <summary>
        /// adSkipTime is a separate value from the per-box ad_watch_time_skip in BoxSettingsDef.
        /// </summary>
        [JsonProperty("adSkipTime")] public int AdSkipTime { get; private set; }
    }
}
