// Part of the Unity engine stand-in: UnityEngine.Renderer, the base of the renderers: values only,
// nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        private Material instance;

        /// <summary>The renderer's own material, made on first use as Unity makes its copy.</summary>
        public Material material
        {
            get => instance ?? (instance = new Material());
            set => instance = value;
        }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public int sortingOrder { get; set; }
    }
}
