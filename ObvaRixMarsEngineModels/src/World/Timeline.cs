/*
 * Serializable timing snapshot built by TimelineDefines.NewInstance. It holds StartsAfter, a Slice
 * in milliseconds until the next stage boundary, and byte counts of actors, living actors and
 * kills. Each byte field holds only 0 to 255.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.World
{
	[ProtoContract]
	public class Timeline : ICompactSerializable, IJsonSerializable
	{
		[UsedImplicitly]
		public Timeline()
		{
		}

		[ProtoMember(1)]
		[JsonProperty("starts_after")]
		public long StartsAfter { get; set; }
		
		[ProtoMember(2)]
		[JsonProperty("slice")]
		public long Slice { get; set; }

		[ProtoMember(3)]
		[JsonProperty("actors")]
		public byte Actors { get; set; }
		
		[ProtoMember(4)]
		[JsonProperty("actors_alive")]
		public byte ActorsAlive { get; set; }
		
		[ProtoMember(5)]
		[JsonProperty("actors_killed")]
		public byte ActorsKilled { get; set; }
	}
}
