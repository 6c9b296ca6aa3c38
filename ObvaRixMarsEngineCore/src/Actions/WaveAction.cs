/*
 * Wraps one wave for WaveReducer, which ignores the action when Wave is null.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class WaveAction : Action
    {
        public Models.Wave Wave { get; private set; }

        public WaveAction(Models.Wave wave)
        {
            Wave = wave;
        }
    }
}
