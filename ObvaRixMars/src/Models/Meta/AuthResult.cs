/*
 * Holds the player record that Newtonsoft.Json reads from the "player" property.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta
{
  public class AuthResult : IJsonSerializable
  {
    [JsonProperty("player")]
    public PlayerMetaDataDef Player { get; private set; }
  }
}
