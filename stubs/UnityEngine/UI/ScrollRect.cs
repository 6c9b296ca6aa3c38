// Part of the Unity engine stand-in: UnityEngine.UI.ScrollRect, a scrolled view: its content and a
// normalized position; setting the position to a new value calls onValueChanged's listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private Vector2 position;

        public RectTransform content { get; set; }

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => position;
            set
            {
                if (position != value)
                {
                    position = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
