/*
 * Describes an explosion as the acting identity, an emit id, a position and a byte array of target
 * identities; the array reference is stored as passed.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ExplodeAction : IdentityAction
    {
        public string EmitId { get; private set; }
        public Packets.Position Position { get; private set; }
        public byte[] Targets { get; private set; }

        public ExplodeAction(byte identity, string emitId, Packets.Position position, byte[] targets) : base(identity)
        {
            EmitId = emitId;
            Position = position;
            Targets = targets;
        }
    }
}
