/*
 * Serializable drop box record holding an id, a byte identity, a list of items, an orientation and
 * two integer resource amounts. The protobuf field numbers and JSON names together fix its stored
 * and transmitted shape. Renumbering or renaming any property breaks existing data.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World
{
	[ProtoContract]
	public class DropBox : IJsonSerializable, ICompactSerializable
	{
		[UsedImplicitly]
		public DropBox()
		{
		}

		[ProtoMember(1)]
		[JsonProperty("id")]
		public string Id { get; set; }

		[ProtoMember(2)]
		[JsonProperty("identity")]
		public byte Identity { get; set; }

		[ProtoMember(3)]
		[JsonProperty("items")]
		public List<Item> Items { get; set; }

		[ProtoMember(4)]
		[JsonProperty("orientation")]
		public Orientation Orientation { get; set; }

		[ProtoMember(5)]
		[JsonProperty("resource_1")]
		public int Resource1 { get; set; }

		[ProtoMember(6)]
		[JsonProperty("resource_2")]
		public int Resource2 { get; set; }
	}
}
