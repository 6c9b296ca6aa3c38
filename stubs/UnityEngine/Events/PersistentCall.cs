// Part of the Unity engine stand-in: a call that a scene or prefab file keeps with a UnityEvent (a target
// object and the name of its method without arguments). Instantiate copies it pointed at the copy of its
// target, as Unity does.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        public Object Target;

        public string MethodName;

        /// <summary>Calls the target's method, unless the target is gone.</summary>
        public void Invoke()
        {
            if (Target != null)
            {
                ((UnityAction) Delegate.CreateDelegate(typeof(UnityAction), Target, MethodName))();
            }
        }
    }
}
