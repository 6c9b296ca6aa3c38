using System.Collections.Generic;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Messages
{
    /// <summary>
    /// Fetches the news and release notes for the given client version, without authorization.
    /// </summary>
    [Path("/messages")]
    [Emits(typeof(MessagesWrapper))]
    public class GetMessagesRequest : GetHttpRequest
    {
        private readonly string version;

        public GetMessagesRequest(string version)
        {
            this.version = version;
        }

        protected override Dictionary<string, string> QueryVariables
            => new Dictionary<string, string> {{"version", version}};
    }
}
