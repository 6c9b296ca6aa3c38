/*
 * Friend data held as public fields: current friends, sent invites and received invites.
 */
namespace ObvaRix.Mars.Models.Friends {
	using Meta;
	using Newtonsoft.Json;
	using UnityEngine;

	public class FriendStatus : IJsonSerializable {
		[JsonProperty("friends")]
		public PlayerMetaDataDef[] Friends;

		[JsonProperty("sendInvites")]
		public Invite[] SendInvites;

		[JsonProperty("getInvites")]
		public Invite[] GetInvites;
	}
}
