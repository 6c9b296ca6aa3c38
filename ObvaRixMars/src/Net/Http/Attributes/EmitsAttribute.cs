using System;

namespace ObvaRix.Mars.Net.Http.Attributes
{
    /// <summary>
    /// The type that the server's answer to the request is read into; string and void answers
    /// are taken as they come.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EmitsAttribute : Attribute
    {
        public EmitsAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
