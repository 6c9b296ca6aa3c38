/*
 * Describes one placed map object with a single orientation and scale. It can be read from
 * protobuf field tags or from snake_case JSON keys.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Models.Map
{
    [ProtoContract]
    public class MapObject : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// Json.NET uses this constructor because of JsonConstructor, then assigns the properties
        /// through their private setters.
        /// </summary>
        [UsedImplicitly, JsonConstructor]
        private MapObject()
        {
        }

        public MapObject(string id, string prefabName, int bufferSize, Orientation orientation, Scale scale)
        {
            Id = id;
            PrefabName = prefabName;
            BufferSize = bufferSize;
            Orientation = orientation;
            Scale = scale;
        }

        /// <summary>
        /// When MapObjectsWrapper.Unpack builds this object, Id has the form "prefab:index". The
        /// JSON names and proto tags must stay fixed so stored data can still be read.
        /// </summary>
        [JsonProperty("id"), ProtoMember(1)]
        public string Id { get; private set; }

        [JsonProperty("prefab_name"), ProtoMember(2)]
        public string PrefabName { get; private set; }

        [JsonProperty("buffer_size"), ProtoMember(3)]
        public int BufferSize { get; private set; }

        [JsonProperty("orientation"), ProtoMember(4)]
        public Orientation Orientation { get; private set; }

        [JsonProperty("scale"), ProtoMember(5)]
        public Scale Scale { get; private set; }
    }
}
