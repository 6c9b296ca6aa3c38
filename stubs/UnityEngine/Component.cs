// Stand-in for UnityEngine.Component (Unity engine stand-in): a part held by a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject?.transform;
    }
}
