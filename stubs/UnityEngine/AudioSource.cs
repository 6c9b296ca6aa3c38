// Part of the Unity engine stand-in: UnityEngine.AudioSource. It plays nothing: Play, Pause and Stop
// move isPlaying, and the clip and settings are held as values.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public float maxDistance { get; set; } = 500f;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;
    }
}
