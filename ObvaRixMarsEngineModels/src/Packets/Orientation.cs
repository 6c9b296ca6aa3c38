using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using UnityEngine;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    [ProtoContract]
    public class Orientation : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// Bit flags. Walk is Move and Sprint combined, so a test for Walk must check both bits,
        /// not either one.
        /// </summary>
        [Flags]
        public enum Types
        {
            None = 0,
            Aim = 1,
            Move = 1 << 4,
            Sprint = 1 << 5,
            Walk = Move | Sprint,

            /// <summary>
            /// The names the client writes: it sends FORCE_HEAD while the aim stick is held,
            /// FORCE_BODY while the move stick is pushed to a run and RESTORE_BODY while it walks,
            /// and reads Aiming and Sprinting back from the actors of a frame.
            /// </summary>
            NONE = None,
            FORCE_HEAD = Aim,
            RESTORE_BODY = Move,
            FORCE_BODY = Sprint,
            Aiming = Aim,
            Sprinting = Sprint
        }
        
        /// <summary>
        /// Shared instance. Its properties have private setters, so it cannot be changed through
        /// them.
        /// </summary>
        public static readonly Orientation Zero = new Orientation(
            new Position(0.0f, 0.0f, 0.0f),
            new Rotation(0.0f, 0.0f, 0.0f, 0.0f),
            Types.None
        );
            
        /// <summary>
        /// Captures world position and rotation, not local.
        /// </summary>
        public static Orientation From(Transform t, Types typeFlags = Types.None)
        {
            return new Orientation(new Position(t.position), new Rotation(t.rotation), typeFlags);
        }

        [UsedImplicitly]
        private Orientation() { }
        
        public Orientation(Position p, Rotation r, Types typeFlags = Types.None)
        {
            Position = p;
            Rotation = r;
            TypeFlags = typeFlags;
        }

        [ProtoMember(1)]
        [JsonProperty("position")]
        public Position Position { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("rotation")]
        public Rotation Rotation { get; private set; }

        [ProtoMember(3)]
        [JsonProperty("flags")]
        public Types TypeFlags { get; private set; }

        public override string ToString()
        {
            return $"Orientation[{TypeFlags}]({Position} {Rotation})";
        }
    }
}
