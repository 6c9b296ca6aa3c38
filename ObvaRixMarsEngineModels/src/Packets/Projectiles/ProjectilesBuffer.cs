/*
 * Wraps an array of Projectile for sending as one packet and answers questions about it: whether
 * it is empty, whether any projectile carries an angle offset, and which actor to report. IsEmpty
 * guards HasAngles and FirstActor against a null or empty array. Clone produces a copy in which
 * each projectile is cloned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.Packets.Projectiles
{
    [ProtoContract]
    public class ProjectilesBuffer : ICompactSerializable, IJsonSerializable, ICloneable
    {
        public ProjectilesBuffer(Projectile[] projectiles)
        {
            Projectiles = projectiles;
        }
        
        [UsedImplicitly]
        private ProjectilesBuffer()
        {
        }
        
        [ProtoMember(1), JsonProperty("projectiles")]
        public Projectile[] Projectiles { get; private set; }

        public bool IsEmpty()
        {
            return Projectiles.IsNullOrEmpty();
        }

        public bool HasAngles()
        {
            return !IsEmpty() && Projectiles.Any(p => p.DiffAngle != 0);
        }

        /// <summary>
        /// Returns 0 when there are no projectiles. Otherwise it returns the identity of the first
        /// Actor-type projectile, falling back to the first element: [Trail id 4, Actor id 7] gives
        /// 7, and [Trail id 4] gives 4.
        /// </summary>
        public byte FirstActor()
        {
            if (IsEmpty())
                return 0;
            
            return Projectiles.Any(p => p.Type == Projectile.Actor) ? 
                Projectiles.First(p => p.Type == Projectile.Actor).ActorIdentity :
                Projectiles.First().ActorIdentity;
        }

        public override string ToString()
        {
            if (!Projectiles.IsNullOrEmpty())
            {
                var buffer = Projectiles.Select(p => p.ToString()).ToArray();
                return $"Projectiles({string.Join(", ", buffer)})";
            }

            return "Projectiles(Empty)";
        }

        public object Clone()
        {
            // Copying into a List lets ConvertAll clone each element; a null Projectiles array
            // makes the List constructor throw ArgumentNullException.
            var copies = new List<Projectile>(Projectiles).ConvertAll(p => (Projectile)p.Clone());
            return new ProjectilesBuffer(copies.ToArray());
        }
    }
}
