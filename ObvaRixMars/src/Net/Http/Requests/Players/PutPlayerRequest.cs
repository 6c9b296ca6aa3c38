/*
 * Serializes a PlayerSaveDef with AsJsonString and sends it as the JSON body of a PUT to /player,
 * tagged to emit AuthResult; no Account is passed to the base.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player")]
    [Emits(typeof(AuthResult))]
    public class PutPlayerRequest : PayloadAuthorizedRequest
    {
        public PutPlayerRequest(PlayerSaveDef playerPrefs)
            : base(playerPrefs.AsJsonString())
        {
        }

        protected override string Method => "PUT";
        protected override string MimeType => "application/json";
    }
}
