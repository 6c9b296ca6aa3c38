// Part of the Unity engine stand-in: UnityEngine.AnimatorClipInfo, the clip an Animator plays.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }
}
