// Part of the Unity engine stand-in: a coroutine that yields it resumes once Time.time has moved on by
// the given seconds.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) => Seconds = seconds;

        internal float Seconds { get; }
    }
}
