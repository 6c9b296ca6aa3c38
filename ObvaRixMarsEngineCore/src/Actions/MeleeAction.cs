/*
 * Pairs an acting identity with a target identity and renders both as text.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class MeleeAction : IdentityAction
    {
        /// <summary>
        /// As a byte, a target identity ranges from 0 to 255, like Identity.
        /// </summary>
        public byte TargetIdentity { get; private set; }

        // ----------------------------------------------------------------------------------------
        // ---------------------------------------------------------------------------- CONSTRUCTORS
        // ----------------------------------------------------------------------------------------

        public MeleeAction(byte identity, byte targetIdentity) : base(identity)
        {
            TargetIdentity = targetIdentity;
        }

        // ----------------------------------------------------------------------------------------
        //  OVERRIDE METHODS FROM BASE CLASS OBJECT
        // ----------------------------------------------------------------------------------------

        // ------------------------------------------------------------------------------- TO STRING

        public override string ToString()
        {
            // Joins fixed labels with the two byte values, with a space but no comma between
            // fields; identity 3 and target 7 give "Melee(identity: 3 targetIdentity: 7)".
            string message = string.Concat("Melee(",
                                "identity: ", this.Identity.ToString(), " ",
                                "targetIdentity: ", TargetIdentity.ToString(), ")");
            return message;
        }
    }
}
