/*
 * A 3D point that protobuf and Json can serialize. The parameterless constructor and the private
 * setters let deserializers fill it. Code outside the class cannot change a position, and every
 * operation returns a new Position.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    /// <summary>
    /// Vector3 split into three floats so protobuf and Json can serialize it. Property names are
    /// lowercase to match the JSON keys.
    /// </summary>
    [ProtoContract]
    public class Position : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// Used by serializers, which then set x, y and z through the private setters.
        /// </summary>
        [UsedImplicitly]
        private Position() { }

        public Position(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Position(Vector3 v) : this(v.x, v.y, v.z) { }

        /// <summary>
        /// The protobuf field numbers identify each value on the wire. Changing them breaks reading
        /// data written with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        [JsonProperty]
        public float x { get; private set; }

        [ProtoMember(2)]
        [JsonProperty]
        public float y { get; private set; }

        [ProtoMember(3)]
        [JsonProperty]
        public float z { get; private set; }

        public static float Distance(Position a, Position b)
        {
            var dx = a.x - b.x;
            var dy = a.y - b.y;
            var dz = a.z - b.z;
            return (float) Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static Position Lerp(Position a, Position b, float t)
        {
            // t is not clamped. For example, t = 2 extrapolates past b.
            return new Position(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Position operator +(Position a, Position b)
        {
            return new Position(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>
        /// A random point on the ground within radius of this one; the height stays.
        /// </summary>
        public Position Nearby(float radius)
        {
            var angle = Random.Range(0f, 2f * (float) Math.PI);
            // Taking the square root of a uniform value spreads points evenly over the disc's
            // area; without it, points would cluster near the centre. For example, with radius 10,
            // a draw of 0.25 gives a distance of 5.
            var distance = radius * (float) Math.Sqrt(Random.Range(0f, 1f));
            return new Position(x + distance * (float) Math.Cos(angle), y, z + distance * (float) Math.Sin(angle));
        }

        public Vector3 ToVector()
        {
            return new Vector3(x, y, z);
        }

        public override string ToString()
        {
            return $"Position({x}, {y}, {z})";
        }
    }
}
