/*
 * Pairs event codes with packet payloads in two parallel lists, where Codes[i] belongs to
 * Packets[i]. Empty returns fresh mutable lists, which Merge and Filter then fill. The private
 * constructor is there for the serializers, and the private setters mean the lists are replaced
 * only at construction.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.World
{
	
	[ProtoContract]
	public class EventsBuffer : ICompactSerializable, IJsonSerializable
	{
		public static EventsBuffer Empty()
		{
			return new EventsBuffer(new List<byte>(), new List<byte[]>());
		}
		
		[UsedImplicitly]
		private EventsBuffer()
		{
		}

		public EventsBuffer(List<byte> codes, List<byte[]> packets)
		{
			Codes = codes;
			Packets = packets;
		}

		[ProtoMember(1)]
		[JsonProperty("codes")]
		public List<byte> Codes { get; private set; }
		
		[ProtoMember(2)]
		[JsonProperty("packets")]
		public List<byte[]> Packets { get; private set; }
	}
}
