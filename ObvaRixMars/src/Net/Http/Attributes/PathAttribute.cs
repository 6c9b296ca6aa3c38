using System;

namespace ObvaRix.Mars.Net.Http.Attributes
{
    /// <summary>
    /// The request's path on the meta server; each {name} in it is filled from the request's
    /// PathVariables.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PathAttribute : Attribute
    {
        public PathAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
