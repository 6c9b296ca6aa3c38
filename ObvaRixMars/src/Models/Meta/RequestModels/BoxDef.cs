/*
 * Box record read from JSON, with a box type parsed from its type string and an unlock status
 * derived from the remaining time.
 */
using System;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class BoxDef : IJsonSerializable
    {
        private BoxDef() { }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("position")]
        public int Position { get; private set; }
        
        [JsonProperty("type")]
        private string BoxType { get; set; }
        /// <summary>
        /// The parsed type is cached in boxType, but a string that parses to the enum's default
        /// value is parsed again on each access.
        /// </summary>
        [JsonIgnore] public BoxType Type => boxType == default(BoxType) ? boxType = this.BoxType.GetBoxTypeFromString() : boxType;

        [JsonProperty("timeLeft")]
        public long? UnlockTimeLeft { get; private set; }
        [JsonIgnore]
        public BoxStatus Status
        {
            get
            {
                // No timeLeft means Lock; a value above 0 means Processing; 0 or less means
                // Unlock. For example, 30 gives Processing.
                var status = BoxStatus.Lock;
                if (UnlockTimeLeft != null)
                {
                    status = BoxStatus.Processing;

                    if (UnlockTimeLeft <= 0)
                    {
                        status = BoxStatus.Unlock;
                    }
                }

                return status;
            }
        }

        [JsonIgnore]
        private BoxType boxType;
    }
}
