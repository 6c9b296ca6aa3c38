/*
 * Wraps one token string as the JSON field "token", set only through the constructor.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Auth
{
	public class FacebookToken : IJsonSerializable
	{
		public FacebookToken(string token)
		{
			Token = token;
		}

		[JsonProperty("token")]
		public string Token { get; private set; }
	}
}
