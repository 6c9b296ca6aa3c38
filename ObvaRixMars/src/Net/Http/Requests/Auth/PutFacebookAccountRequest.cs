/*
 * Serializes a FacebookToken with AsJsonString and sends it as the JSON body of a POST to the
 * facebook auth route, handing the Account to the base constructor along with it.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Auth
{
    [Path("/auth/facebook")]
    [Emits(typeof(AuthResult))]
    public class PutFacebookAccountRequest : PayloadAuthorizedRequest
    {
        public PutFacebookAccountRequest(FacebookToken token, Account account)
            : base(token.AsJsonString(), account)
        {
        }

        protected override string Method => "POST";
        protected override string MimeType => "application/json";
    }
}
