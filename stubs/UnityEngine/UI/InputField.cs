// Part of the Unity engine stand-in: UnityEngine.UI.InputField, an editable text. Setting text to a new
// value calls onValueChanged's listeners; onEndEdit is called when editing ends.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string current = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        public Text textComponent { get; set; }

        public string text
        {
            get => current;
            set
            {
                value = value ?? "";
                if (current != value)
                {
                    current = value;
                    if (textComponent != null)
                    {
                        textComponent.text = value;
                    }

                    onValueChanged.Invoke(value);
                }
            }
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }
    }
}
