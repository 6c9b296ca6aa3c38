// Part of the Unity engine stand-in: UnityEngine.UI.Button. A click on an active, interactable button calls
// onClick's listeners; onClick and its persistent calls are copied by Instantiate.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
