// Stand-in for UnityEngine.GameObject (Unity engine stand-in): holds components, a transform and an
// active flag.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform { gameObject = this };
            Components.Add(t);
            transform = t;
        }

        public Transform transform { get; }

        public GameObject gameObject => this;
    }
}
