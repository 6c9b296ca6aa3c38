// Part of the Unity engine stand-in: UnityEngine.UI.Button. A click on an active, interactable button calls
// onClick's listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
