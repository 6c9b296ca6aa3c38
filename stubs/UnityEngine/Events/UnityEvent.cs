// Part of the Unity engine stand-in: UnityEngine.Events.UnityEvent, an event without an argument.
namespace UnityEngine.Events
{
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners)
            {
                listener();
            }
        }
    }
}
