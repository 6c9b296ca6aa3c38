/*
 * Carries an id, an emitter byte and a position, set once through the public constructor and
 * readable by Protobuf and JSON under matching member numbers and names.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World
{
	/// <summary>
	/// Members use ProtoMember numbers 1 to 3.
	/// </summary>
	[ProtoContract]
	public class SprayDraw : ICompactSerializable, IJsonSerializable
	{
		/// <summary>
		/// Lets serializers create an empty instance and then fill the private setters.
		/// </summary>
		[UsedImplicitly]
		private SprayDraw()
		{
		}

		public SprayDraw(string id, byte emitter, Position position)
		{
			Id = id;
			Emitter = emitter;
			Position = position;
		}

		[ProtoMember(1)]
		[JsonProperty("id")]
		public string Id { get; private set; }

		[ProtoMember(2)]
		[JsonProperty("emitter")]
		public byte Emitter { get; private set; }

		[ProtoMember(3)]
		[JsonProperty("position")]
		public Position Position { get; private set; }
	}
}
