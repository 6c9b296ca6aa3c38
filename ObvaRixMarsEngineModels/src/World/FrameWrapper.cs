/*
 * Serializable bundle for one frame: a Timeline, the World, a byte list named Ready and an
 * optional EventsBuffer. Values are set only through the constructor. The private parameterless
 * constructor lets the serializers build the object, and Buffer may be null in either format.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.World
{
	[ProtoContract]
	public class FrameWrapper : ICompactSerializable, IJsonSerializable
	{
		[UsedImplicitly]
		private FrameWrapper()
		{
		}

		public FrameWrapper(Timeline timeline, World world, List<byte> ready, [CanBeNull] EventsBuffer buffer)
		{
			Timeline = timeline;
			World = world;
			Ready = ready;
			Buffer = buffer;
		}

		[ProtoMember(1)]
		[JsonProperty("timeline")]
		public Timeline Timeline { get; private set; }
		
		[ProtoMember(2)]
		[JsonProperty("world")]
		public World World { get; private set; }
		
		[ProtoMember(3)]
		[JsonProperty("ready")]
		public List<byte> Ready { get; private set; }

		[ProtoMember(4)]
		[JsonProperty("buffer")]
		[CanBeNull]
		public EventsBuffer Buffer { get; private set; }
	}
}
