/*
 * Triggers expose Step, which receives the engine, and an Off flag that callers can read.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public interface ITrigger
    {
        void Step(Engine engine);

        bool Off { get; }
    }
}
