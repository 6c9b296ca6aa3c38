/*
 * Describes one projectile from an emitter to a target. It derives from Action directly rather
 * than IdentityAction, so it has no Identity property, and the emitter and target bytes name both
 * ends.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ProjectileAction : Action
    {
        public byte Emitter { get; private set; }
        public byte Target { get; private set; }
        public Packets.Projectiles.Projectile Projectile { get; private set; }
        public bool ReduceClips { get; private set; }

        // ----------------------------------------------------------------------------------------
        // ---------------------------------------------------------------------------- CONSTRUCTORS
        // ----------------------------------------------------------------------------------------

        public ProjectileAction(byte emitter, byte target, Packets.Projectiles.Projectile projectile, bool reduceClips = true)
        {
            Emitter = emitter;
            Target = target;
            Projectile = projectile;
            // ReduceClips is true unless a caller explicitly passes false for reduceClips.
            ReduceClips = reduceClips;
        }

        // ----------------------------------------------------------------------------------------
        //  OVERRIDE METHODS FROM BASE CLASS OBJECT
        // ----------------------------------------------------------------------------------------

        // ------------------------------------------------------------------------------- TO STRING

        public override string ToString()
        {
            // Projectile is joined as an object, so its own ToString supplies that part and a null
            // projectile adds an empty string; with emitter 1, target 2 and reduceClips false the
            // text reads "ProjectileAction(emitter: 1 target: 2 projectile: … reduceClips:
            // False)".
            string message = string.Concat("ProjectileAction(",
                                "emitter: ", Emitter.ToString(), " ",
                                "target: ", Target.ToString(), " ",
                                "projectile: ", Projectile, " ",
                                "reduceClips: ", ReduceClips.ToString(), ")");
            return message;
        }
    }
}
