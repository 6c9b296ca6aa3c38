/*
 * Serializable effect record with an id, a byte identity and two long timestamps, CreatedAt and
 * EndsAfter. The protobuf numbers and JSON names fix its stored shape.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.World
{
	[ProtoContract]
	public class Effect : IJsonSerializable, ICompactSerializable
	{
		[UsedImplicitly]
		public Effect()
		{
		}

		[ProtoMember(1)]
		[JsonProperty("id")]
		public int Id { get; set; }

		[ProtoMember(2)]
		[JsonProperty("identity")]
		public byte Identity { get; set; }

		[ProtoMember(3)]
		[JsonProperty("created_at")]
		public long CreatedAt { get; set; }

		[ProtoMember(4)]
		[JsonProperty("ends_after")]
		public long EndsAfter { get; set; }
	}
}
