/*
 * Serializes a GameCenterAccount with AsJsonString and sends it as the JSON body of a POST to the
 * gamecenter auth route; the local Account is handed to the base constructor along with that body.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Auth
{
    [Path("/auth/gamecenter")]
    [Emits(typeof(AuthResult))]
    public class PutAppleAccountRequest : PayloadAuthorizedRequest
    {
        public PutAppleAccountRequest(GameCenterAccount account, Account localAccount)
            : base(account.AsJsonString(), localAccount)
        {
        }

        protected override string Method => "POST";
        protected override string MimeType => "application/json";
    }
}
