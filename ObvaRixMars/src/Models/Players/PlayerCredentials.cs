/*
 * Account and configuration payloads exchanged with the server. PlayerCredentials is filled from
 * JSON. GameCenterAccount is built from a platform signature through NewInstance, and
 * GoogleAccountForward carries a single token outward. ConfigDataDef unwraps the nested "config"
 * object so that callers read the settings and checksum directly.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Native;

namespace ObvaRix.Mars.Models.Players
{
    public class PlayerCredentials : IJsonSerializable
    {
        private PlayerCredentials()
        {
        }

        [JsonProperty("id")]
        public string Id { get; set;}

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("fbId")]
        public string FacebookId { get; set; }

        [JsonProperty("archived")]
        public bool Archived { get; set; }

        [JsonProperty("createdAt")]
        public long CreatedAt { get; set; }

        [JsonProperty("activedAt")]
        public long ActivedAt { get; set; }
    }
    
    public class GoogleAccountForward : IJsonSerializable
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Wraps the token in single quotes, so a null or empty token yields the two quote
        /// characters alone.
        /// </summary>
        public override string ToString()
        {
            return $"'{Token}'";
        }
    }

    public class ConfigDataDef : IJsonSerializable
    {
        /// <summary>
        /// Private, but Json.NET still fills it because of JsonProperty. MetaSettings and Hash read
        /// through it and throw NullReferenceException if the JSON had no "config" object.
        /// </summary>
        [JsonProperty("config")]
        private ConfigData Config { get; set; }

        [JsonIgnore]
        public Meta.RequestModels.Settings.MetaSettingsDef MetaSettings => Config.MetaSettings;

        [JsonIgnore]
        public string Hash => Config.Hash;

        private class ConfigData
        {
            [JsonProperty("data")]
            public Meta.RequestModels.Settings.MetaSettingsDef MetaSettings { get; private set; }

            [JsonProperty("checksum")]
            public string Hash { get; private set; }
        }
    }

    public class GameCenterAccount : IJsonSerializable
    {
        /// <summary>
        /// Copies the signature fields and parses the TimeStamp text with long.Parse. That call
        /// throws FormatException for non-numeric text, OverflowException beyond the long range and
        /// ArgumentNullException for null, so callers must handle a bad signature.
        /// </summary>
        public static GameCenterAccount NewInstance(string applePlayerId, GameCenterBehaviour.Signature signature)
        {
            return new GameCenterAccount
            {
                ApplePlayerId = applePlayerId,
                BundleId = "com.example.game",
                Timestamp = long.Parse(signature.TimeStamp),
                PublicKeyUrl = signature.PublicKeyUrl,
                Salt = signature.SaltBase64,
                Signature = signature.SignatureBase64
            };
        }

        private GameCenterAccount()
        {
        }
        
        [JsonProperty("playerId")]
        public string ApplePlayerId { get; set; }

        [JsonProperty("bundleId")]
        public string BundleId { get; set; }

        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }

        [JsonProperty("salt")]
        public string Salt { get; set; }

        [JsonProperty("signature")]
        public string Signature { get; set; }

        [JsonProperty("publicKeyUrl")]
        public string PublicKeyUrl { get; set; }
    }
}
