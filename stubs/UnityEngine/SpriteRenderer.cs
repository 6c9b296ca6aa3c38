// Part of the Unity engine stand-in: UnityEngine.SpriteRenderer, a sprite held as a value; nothing is drawn.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
}
