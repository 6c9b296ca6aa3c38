// Part of the Unity engine stand-in: UnityEngine.UI.Slider, a value between minValue and maxValue.
// Setting it to a new value calls onValueChanged's listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// This stub only clamps; Unity's Slider also rounds to a whole number when wholeNumbers is
    /// set, which this stub has no property for.
    /// </summary>
    public class Slider : Selectable
    {
        private float current;
        private float min;
        private float max = 1f;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue
        {
            get => min;
            set
            {
                min = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get => current;
            set
            {
                var clamped = Mathf.Clamp(value, min, max);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
