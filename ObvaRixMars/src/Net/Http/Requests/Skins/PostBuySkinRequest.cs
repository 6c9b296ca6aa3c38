/*
 * Sends a BaseAuthorizedRequest POST with no body to the skin buy route, putting the skin's
 * RawName into the {name} segment; tagged to emit AuthResult.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Skins
{
    [Path("skin/buy/{name}")]
    [Emits(typeof(AuthResult))]
    public class PostBuySkinRequest : BaseAuthorizedRequest
    {
        private readonly string skinName;

        public PostBuySkinRequest(Skin skin)
        {
            skinName = skin.RawName;
        }

        protected override Dictionary<string, string> PathVariables => new Dictionary<string, string> { { "name", skinName } };

        protected override string Method => "POST";
    }
}
