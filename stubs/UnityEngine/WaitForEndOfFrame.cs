// Part of the Unity engine stand-in: a coroutine that yields it resumes at the end of the frame, after
// LateUpdate.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
