// Part of the Unity engine stand-in: UnityEngine.Events.UnityEventBase, a list of listeners called in
// the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate listener) => listeners.Add(listener);

        protected void Remove(Delegate listener) => listeners.Remove(listener);

        protected IEnumerable<Delegate> Listeners => listeners.ToArray();
    }
}
