// Part of the Unity engine stand-in: UnityEngine.UI.Graphic, the base of the UI's visible parts: a
// colour and a raycast switch held as values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform;
    }
}
