// Part of the Unity engine stand-in: UnityEngine.UI.Toggle, an on/off control. Setting isOn to a new
// value calls onValueChanged's listeners; a click flips it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool on;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
