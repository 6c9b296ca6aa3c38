using Newtonsoft.Json;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Accounts
{
    /// <summary>
    /// The player's account on the meta server: its id and the token that authorizes its
    /// requests. Kept in PrefsStorage between starts.
    /// </summary>
    public class Account : IJsonSerializable
    {
        private Account()
        {
        }

        public Account(PlayerMetaDataDef player, string token)
        {
            Id = player.PlayerId;
            Token = token;
            AccountType = player.FacebookId.IsNullOrEmpty() ? AccountType.Anonymous : AccountType.Facebook;
        }

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("token")]
        public string Token { get; private set; }

        [JsonProperty("type")]
        public AccountType AccountType { get; private set; }
    }
}
