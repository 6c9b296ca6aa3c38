/*
 * Serializable copy of a Unity Quaternion that can travel as protobuf or JSON. The four components
 * go straight in through the constructors and come back out through ToQuaternion, with no
 * normalising on either side.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using UnityEngine;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    [ProtoContract]
    public class Rotation : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// All four parts are zero, w included, so this is a zero quaternion rather than the
        /// identity rotation.
        /// </summary>
        [ProtoIgnore]
        public static readonly Rotation Zero = new Rotation(0.0f, 0.0f, 0.0f, 0.0f);

        [UsedImplicitly]
        private Rotation() { }

        public Rotation(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>
        /// Copies x, y, z and w in that order, the same order ToQuaternion reads them back.
        /// </summary>
        public Rotation(Quaternion q) : this(q.x, q.y, q.z, q.w) { }

        [ProtoMember(1)]
        [JsonProperty]
        public float x { get; private set; }

        [ProtoMember(2)]
        [JsonProperty]
        public float y { get; private set; }

        [ProtoMember(3)]
        [JsonProperty]
        public float z { get; private set; }

        [ProtoMember(4)]
        [JsonProperty]
        public float w { get; private set; }

        public Quaternion ToQuaternion()
        {
            return new Quaternion(x, y, z, w);
        }

        /// <summary>
        /// Prints each component with the default float formatting, so values can show many digits.
        /// </summary>
        public override string ToString()
        {
            return $"Rotation({x}, {y}, {z}, {w})";
        }
    }
}
