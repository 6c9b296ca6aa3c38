// Part of the Unity engine stand-in: UnityEngine.AnimationClip, an animation asset; it holds no frames.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
    }
}
