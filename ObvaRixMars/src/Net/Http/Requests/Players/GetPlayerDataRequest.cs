/*
 * Describes a BaseAuthorizedRequest GET to /player for the given Account, with no path, query or
 * body values, tagged to emit AuthResult.
 */
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player")]
    [Emits(typeof(AuthResult))]
    public class GetPlayerDataRequest : BaseAuthorizedRequest
    {
        public GetPlayerDataRequest(Account account)
            : base(account)
        {
        }

        protected override string Method => "GET";
    }
}
