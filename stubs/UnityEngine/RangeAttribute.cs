// Part of the Unity engine stand-in: an inspector slider's bounds on a field; it does nothing here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) => (this.min, this.max) = (min, max);

        public readonly float min;
        public readonly float max;
    }
}
