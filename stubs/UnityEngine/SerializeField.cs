// Part of the Unity engine stand-in: marks a private field that Unity keeps in a scene or prefab (and
// that Instantiate copies).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
