using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    /// <summary>
    /// A scale split into three floats so protobuf and Json can serialize it, as Position does.
    /// </summary>
    [ProtoContract]
    public class Scale : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Scale() { }

        public Scale(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        [ProtoMember(1)]
        [JsonProperty]
        public float x { get; private set; }

        [ProtoMember(2)]
        [JsonProperty]
        public float y { get; private set; }

        [ProtoMember(3)]
        [JsonProperty]
        public float z { get; private set; }
    }
}
