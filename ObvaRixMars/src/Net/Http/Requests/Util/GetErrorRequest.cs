/*
 * A GetHttpRequest to /settings/test that sends the integer passed at construction as the code
 * query value, with void as its Emits type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Path("/settings/test")]
    [Emits(typeof(void))]
    public class GetErrorRequest : GetHttpRequest
    {
        private readonly int errorCode;

        public GetErrorRequest(int code)
        {
            errorCode = code;
        }

        protected override Dictionary<string, string> QueryVariables
            => new Dictionary<string, string> {{"code", errorCode.ToString()}};
    }
}
