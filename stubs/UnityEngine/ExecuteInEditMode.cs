// Part of the Unity engine stand-in: lets a script run in the editor; there is no editor here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
