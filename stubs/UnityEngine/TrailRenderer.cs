// Part of the Unity engine stand-in: UnityEngine.TrailRenderer, a trail's length in seconds held as a
// value; nothing is drawn.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
