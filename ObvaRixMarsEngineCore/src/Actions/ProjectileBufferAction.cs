/*
 * Hands over a whole projectile buffer for one actor identity in a single action; the constructor
 * stores the buffer as given.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ProjectileBufferAction : IdentityAction
    {
        public Packets.Projectiles.ProjectilesBuffer Buffer { get; private set; }

        public ProjectileBufferAction(byte identity, Packets.Projectiles.ProjectilesBuffer buffer) : base(identity)
        {
            Buffer = buffer;
        }
    }
}
