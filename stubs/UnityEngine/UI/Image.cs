// Part of the Unity engine stand-in: UnityEngine.UI.Image, a sprite and its fill held as values.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }

        public bool preserveAspect { get; set; }
    }
}
