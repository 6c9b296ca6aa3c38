// Part of the Unity engine stand-in: UnityEngine.Renderer, the base of the renderers: values only,
// nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public int sortingOrder { get; set; }
    }
}
