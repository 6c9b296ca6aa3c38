/*
 * Records a stage's zone at a given moment: the stage it belongs to, its center in world space and
 * its radius. It can be sent as protobuf or JSON, and ZoneDefines.Layout builds it.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models
{
    [ProtoContract]
    public class Zone : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Zone()
        {
        }

        public Zone(string stageId, Position center, float radius)
        {
            this.StageId = stageId;
            this.Center = center;
            this.Radius = radius;
        }

        [ProtoMember(1)]
        [JsonProperty("stage_id")]
        public string StageId { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("center")]
        public Position Center { get; private set; }
        
        [ProtoMember(3)]
        [JsonProperty("radius")]
        public float Radius { get; private set; }
    }
}
