// Part of the Unity engine stand-in: names a component that a script needs beside it on its GameObject.
// It is a note only here: nothing is added.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;

        public Type m_Type0;
    }
}
