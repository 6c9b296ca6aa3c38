/*
 * POSTs caller-supplied bytes as a JSON body to /v1/arena/results; no response type is declared.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
	[Path("/v1/arena/results")]
	public class PostArenaResultsRequest : PayloadAuthorizedRequest
	{
		protected override string Method => "POST";
		protected override string MimeType => "application/json";

		public PostArenaResultsRequest(byte[] payloadBytes) : base(payloadBytes)
		{
		}
	}
}
