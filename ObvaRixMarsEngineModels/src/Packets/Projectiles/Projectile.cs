/*
 * Describes a projectile whose Type picks either an actor target, given by ActorIdentity, or a
 * trail target, given by the Target position. It also carries an angle offset, a critical flag and
 * a reduction rate. ProjectilesBuffer groups these and copies them through Clone.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Projectiles
{
    [ProtoContract]
    public class Projectile : ICompactSerializable, IJsonSerializable, ICloneable
    {
        /// <summary>
        /// These are the values for Type; ToString labels anything else as invalid, though the
        /// constructor stores any byte.
        /// </summary>
        public const byte Actor = 1;
        public const byte Trail = 2;

        [UsedImplicitly]
        private Projectile()
        {
        }

        /// <summary>
        /// Only type, actorIdentity and target are required. Nothing checks that Target is set for
        /// a Trail or that ActorIdentity is meaningful for an Actor.
        /// </summary>
        public Projectile(byte type, byte actorIdentity, Position target, int diffAngle = 0, bool critical = false, float reductionRate = 0f)
        {
            Type = type;
            ActorIdentity = actorIdentity;
            Target = target;
            DiffAngle = diffAngle;
            Critical = critical;
            ReductionRate = reductionRate;
        }
        
        [ProtoMember(1), JsonProperty("type")]
        public byte Type { get; private set; }
        
        [ProtoMember(2), JsonProperty("actor_identity")]
        public byte ActorIdentity { get; private set; }
        
        [ProtoMember(3), JsonProperty("target")]
        public Position Target { get; private set; }

        [ProtoMember(4), JsonProperty("diff_angle")]
        public int DiffAngle { get; private set; }
        
        [ProtoMember(5), JsonProperty("critical")]
        public bool Critical {get; private set; }
        
        [ProtoMember(6), JsonProperty("reduction_rate")]
        public float ReductionRate { get; private set; }

        public override string ToString()
        {
            // The shared suffix is built first. For DiffAngle 5, Critical true, ReductionRate 0.5
            // and an Actor with identity 3, the result is Actor[5/True/0.5](3); the float is
            // formatted by the current culture.
            var postfix = $"[{DiffAngle}/{Critical.ToString()}/{ReductionRate}]";
            
            if(Type == Actor)
                return $"Actor{postfix}({ActorIdentity})";
            else if(Type == Trail)
                return $"Trail{postfix}({Target})";

            return $"Projectile{postfix}(Invalid)";
        }

        public string ToRichString()
        {
            return $"[diff-angle: {DiffAngle}/critical: {Critical}/reduction-rate: {ReductionRate}]";
        }

        /// <summary>
        /// Builds a new instance from the six stored values; Target is passed along as is rather
        /// than cloned.
        /// </summary>
        public object Clone()
        {
            return new Projectile(Type, ActorIdentity, Target, DiffAngle, Critical, ReductionRate);
        }
    }
}
