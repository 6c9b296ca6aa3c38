// Part of the Unity engine stand-in: UnityEngine.UI.Dropdown, a choice among options. Setting value to a
// new index calls onValueChanged's listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's dropdown, no caption or option list is shown or refreshed when value changes.
    /// </summary>
    public class Dropdown : Selectable
    {
        private int current;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public int value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, 0, Mathf.Max(0, options.Count - 1));
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public class OptionData
        {
            public OptionData() { }

            public OptionData(string text) => this.text = text;

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }
    }
}
