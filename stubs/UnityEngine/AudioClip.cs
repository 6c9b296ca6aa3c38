// Part of the Unity engine stand-in: UnityEngine.AudioClip, a sound asset; it holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
