/*
 * Holds map objects in grouped form: one CompactMapObject carries the prefab name and buffer size
 * shared by its instances, and each entry in its Children list holds one instance's position,
 * rotation and scale. MapObjectsWrapper.Unpack expands every child into its own MapObject.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Models.Map
{
    [ProtoContract]
	public class CompactMapObjectChild : ICompactSerializable, IJsonSerializable
	{
        /// <summary>
        /// The serializer uses this parameterless constructor and then fills the properties through
        /// their private setters.
        /// </summary>
        [UsedImplicitly]
		private CompactMapObjectChild () {}
		
        public CompactMapObjectChild(Position position, Rotation rotation, Scale scale)
        {
            Position = position;
            Rotation = rotation;
            Scale = scale;
        }

        /// <summary>
        /// ProtoMember numbers are the protobuf field tags, so renumbering them stops data written
        /// earlier from being read.
        /// </summary>
        [ProtoMember(1)]
		public Position Position { get; private set; }

		[ProtoMember(2)]
		public Rotation Rotation { get; private set; }

        [ProtoMember(3)]
		public Scale Scale { get; private set; }
    }
    
    [ProtoContract]
	public class CompactMapObject : ICompactSerializable, IJsonSerializable
	{
        [UsedImplicitly]
		private CompactMapObject () {}
		
        public CompactMapObject(int id, string prefabName, int bufferSize, List<CompactMapObjectChild> children)
        {
            Id = id;
            PrefabName = prefabName;
            BufferSize = bufferSize;
            Children = children;
        }

        /// <summary>
        /// Unpack does not carry Id over; it builds each MapObject id from PrefabName instead.
        /// </summary>
        [ProtoMember(1)]
        public int Id { get; private set; }

		[ProtoMember(2)]
		public string PrefabName { get; private set; }

		[ProtoMember(3)]
		public int BufferSize { get; private set; }

		[ProtoMember(4)]
		public List<CompactMapObjectChild> Children { get; private set; }
    }
}
