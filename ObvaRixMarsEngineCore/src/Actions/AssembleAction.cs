/*
 * Carries an actor identity, a state byte and a formula id; the private setters mean these values
 * stay fixed once the constructor has run.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class AssembleAction : IdentityAction
    {
        public byte State { get; private set; }
        public string FormulaId { get; private set; }

        public AssembleAction(byte identity, byte state, string formulaId) : base(identity)
        {
            State = state;
            FormulaId = formulaId;
        }
    }
}
