// Part of the Unity engine stand-in: UnityEngine.GameObject. Holds components and a transform, an active
// flag, a layer and a tag, and belongs to a scene. Adding a component to an active object wakes it
// (Awake, OnEnable) at once, as in Unity; SetActive wakes or puts to sleep the whole hierarchy below.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, in the order of creation.</summary>
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();

        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Transform()) { }

        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform())
        {
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            transform.gameObject = this;
            Components.Add(transform);
            this.transform = transform;
            scene = SceneManager.GetActiveScene();
            All.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        /// <summary>
        /// Any number is kept as the layer in this stub; Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public Scene scene { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }

            var was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Lifecycle.HierarchyChanged(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Adding a RectTransform throws in this stub, while Unity turns the object's Transform
            // into a RectTransform; here a RectTransform comes only from the constructor that
            // takes a list of types.
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                throw new InvalidOperationException("A GameObject has its transform already");
            }

            var component = (Component) Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            Lifecycle.Added(component);
            return component;
        }

        public T GetComponent<T>() => Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => Components.Where(c => !c.Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found && found != null)
                {
                    return found;
                }
            }

            return default;
        }

        /// <summary>The active GameObject of that name, or at that path of names from a root ("a/b").</summary>
        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in All.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }

                var t = go.transform;
                var i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--)
                {
                    t = t.parent;
                }

                if (i < 0 && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }

            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            All.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();

        internal void MoveToScene(Scene to)
        {
            scene = to;
            foreach (Transform child in transform)
            {
                child.gameObject.MoveToScene(to);
            }
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }

            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }
    }
}
