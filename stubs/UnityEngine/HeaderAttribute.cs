// Part of the Unity engine stand-in: an inspector heading above a field; it does nothing here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) => this.header = header;

        public readonly string header;
    }
}
