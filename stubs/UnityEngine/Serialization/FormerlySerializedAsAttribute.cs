// Part of the Unity engine stand-in: the namespace UnityEngine.Serialization, which the game imports. It
// holds the attribute that keeps a field's old name; nothing here reads it.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) => this.oldName = oldName;

        public string oldName { get; }
    }
}
