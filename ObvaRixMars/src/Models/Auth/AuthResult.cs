/*
 * Adds a JSON "token" string to the Meta.AuthResult base response.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Auth
{
	public class AuthResult : Meta.AuthResult
	{
		[JsonProperty("token")]
		public string Token { get; private set; }
	}
}
