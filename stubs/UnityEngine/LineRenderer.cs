// Part of the Unity engine stand-in: UnityEngine.LineRenderer, a line's widths held as values; nothing
// is drawn.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;

        public float endWidth { get; set; } = 1f;

        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
    }
}
