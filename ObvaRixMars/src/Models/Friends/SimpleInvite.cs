/*
 * One friend invite: its id, recipient and sender ids, accepted, denied and canceled flags, and a
 * version number. All are set from JSON through private setters.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends {
	public class SimpleInvite : IJsonSerializable {
		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("recipient")]
		public string RecipientId { get; private set; }

		[JsonProperty("sender")]
		public string SenderId { get; private set; }

		[JsonProperty("isAccept")]
		public bool IsAccept { get; private set; }

		[JsonProperty("version")]
		public int Version { get; private set; }

		[JsonProperty("isDenied")]
		public bool IsDenied { get; private set; }

		[JsonProperty("isCanceled")]
		public bool IsCanceled { get; private set; }

		private SimpleInvite() {
		}
	}
}
