/*
 * Protobuf and JSON packet describing a circular zone now and next: a centre and radius for each,
 * the identity bytes listed in SqueezeIdentities, and one damage value. The private parameterless
 * constructor lets the serializers build it before filling the private setters.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    [ProtoContract]
    public class Squeeze : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private Squeeze() { }

        /// <summary>
        /// Keeps the identities list by reference. If the caller changes that list afterwards, the
        /// packet changes too.
        /// </summary>
        public Squeeze(Position center, float radius, Position nextCenter, float nextRadius, List<byte> identities, int damage)
        {
            Center = center;
            Radius = radius;
            NextCenter = nextCenter;
            NextRadius = nextRadius;
            SqueezeIdentities = identities;
            SqueezeDamage = damage;
        }

        /// <summary>
        /// Marked nullable, so readers must handle a missing centre before they use it.
        /// </summary>
        [ProtoMember(1)]
        [JsonProperty("center")]
        [CanBeNull]
        public Position Center { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("radius")]
        public float Radius { get; private set; }

        [ProtoMember(3)]
        [JsonProperty("next_center")]
        [CanBeNull]
        public Position NextCenter { get; private set; }

        [ProtoMember(4)]
        [JsonProperty("next_radius")]
        public float NextRadius { get; private set; }

        /// <summary>
        /// Other code must use this exact JSON key, spelling included, or the list will not bind.
        /// </summary>
        [ProtoMember(5)]
        [JsonProperty("suqeeze_identities")]
        [CanBeNull]
        public List<byte> SqueezeIdentities { get; private set; }

        /// <summary>
        /// Plain int with no range check here. The sign and units are up to the code that reads it.
        /// </summary>
        [ProtoMember(6)]
        [JsonProperty("squeeze_damage")]
        public int SqueezeDamage { get; private set; }
    }
}
