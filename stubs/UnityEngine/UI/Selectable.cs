// Part of the Unity engine stand-in: UnityEngine.UI.Selectable, the base of the UI's controls: whether it
// takes input, and the graphic it tints.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        public virtual bool IsInteractable() => interactable;

        public virtual void Select()
        {
        }
    }
}
