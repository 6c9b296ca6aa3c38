/*
 * Settings for one box type read from JSON: open time, ad skip time, and a BoxType parsed from the
 * chest_type string on first read.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    using Newtonsoft.Json;

    public class BoxSettingsDef : IJsonSerializable
    {
        [JsonIgnore] private BoxType сhestType;

        [JsonProperty("chest_type")] private string ChestType { get; set; }

        [JsonProperty("time_to_open")] public int TimeToOpen { get; private set; }

        [JsonProperty("ad_watch_time_skip")] public int AdWatchTimeSkip { get; private set; }

        /// <summary>
        /// Zero marks the not-yet-parsed state, so a string that parses to 0 is parsed again on
        /// every read.
        /// </summary>
        [JsonIgnore]
        public BoxType Type => (BoxType) (сhestType == 0
            ? (сhestType = BoxTypeExtensions.GetBoxTypeFromString(ChestType))
            : сhestType);
    }
}
