/*
 * Base for reducers that apply one action type to an Engine.
 */
namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public abstract class Reducer<T>
    {
        public abstract void Reduce(Engine current, T action);
    }
}
