// Part of the Unity engine stand-in: UnityEngine.Events.UnityEvent, an event without an argument. Its
// persistent calls (what the scene or prefab file holds) run before the listeners added at runtime.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        /// <summary>
        /// The scene file's part: keeps a call of a method of an object (a component of the scene or prefab),
        /// as the editor does when a method is chosen for the event.
        /// </summary>
        public void AddPersistentListener(UnityAction call) =>
            persistentCalls.Add(new PersistentCall {Target = (Object) call.Target, MethodName = call.Method.Name});

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                call.Invoke();
            }

            foreach (UnityAction listener in Listeners)
            {
                listener();
            }
        }
    }
}
