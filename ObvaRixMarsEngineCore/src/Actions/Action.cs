/*
 * Abstract root of all action types; its protected constructor means only subclasses, such as the
 * identity actions and projectile or wave actions, are ever created.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public abstract class Action
    {
        // ----------------------------------------------------------------------------------------
        // ---------------------------------------------------------------------------- CONSTRUCTORS
        // ----------------------------------------------------------------------------------------

        protected Action()
        {
        }
    }
}
