// Part of the Unity engine stand-in: UnityEngine.YieldInstruction, the base of what a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
