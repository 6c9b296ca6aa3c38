/*
 * Serializable state of one world. It holds a creation time and lists of actors, world items, drop
 * boxes, traps, effects and sprays, each with fixed protobuf numbers and JSON names. Every list
 * except Actors is marked as possibly null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.World
{
	[ProtoContract]
	public class World : IJsonSerializable, ICompactSerializable
	{
		[UsedImplicitly]
		public World()
		{
		}

		[ProtoMember(1)]
		[JsonProperty("created_at")]
		public long CreatedAt { get; set; }

		[ProtoMember(2)]
		[JsonProperty("actors")]
		public List<Actor> Actors { get; set; }

		[ProtoMember(3)]
		[JsonProperty("items")]
		[CanBeNull]
		public List<WorldItem> Items { get; set; }

		[ProtoMember(4)]
		[JsonProperty("boxes")]
		[CanBeNull]
		public List<DropBox> Boxes { get; set; }

		[ProtoMember(5)]
		[JsonProperty("traps")]
		[CanBeNull]
		public List<TrapHook> Traps { get; set; }

		[ProtoMember(6)]
		[JsonProperty("effects")]
		[CanBeNull]
		public List<Effect> Effects { get; set; }

		[ProtoMember(7)]
		[JsonProperty("sprays")]
		[CanBeNull]
		public List<SprayDraw> Sprays { get; set; }

		/// <summary>
		/// Hive and SettingsDef are skipped by both serializers, so a deserialized World has them
		/// null until code sets them again. WorldDefines.Inflate sets both on a newly created
		/// world.
		/// </summary>
		[JsonIgnore]
		[ProtoIgnore]
		public Models.Hive Hive { get; set; }

		[JsonIgnore]
		[ProtoIgnore]
		public SettingsDef SettingsDef { get; set; }
	}
}
