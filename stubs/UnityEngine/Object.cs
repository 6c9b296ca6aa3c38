// Part of the Unity engine stand-in: UnityEngine.Object. A destroyed object compares equal to null, as in
// Unity; Instantiate clones a GameObject's hierarchy, Destroy takes effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool Destroyed;

        private string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.Destroyed;
            var bNull = ReferenceEquals(b, null) || b.Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && Destroyed;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// This stub gives just the name, or the type name when the name is null; Unity's text adds
        /// the type in parentheses after the name.
        /// </summary>
        public override string ToString() => name ?? GetType().Name;

        internal Object CloneShallow() => (Object) MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Cloning.Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            Cloning.Clone(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloning.Clone(original, null, true, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloning.Clone(original, parent, true, (position, rotation));

        /// <summary>Destroys the object at the end of the current frame (or of the next one, outside a frame).</summary>
        public static void Destroy(Object obj) => Lifecycle.DestroyLater(obj, 0f);

        public static void Destroy(Object obj, float t) => Lifecycle.DestroyLater(obj, t);

        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        /// <summary>Keeps the object's root when another scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // In this stub a child object carries its whole root along; Unity keeps only root
                // objects this way and warns when given a child.
                go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>The live objects of the type on active GameObjects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Find<T>(false).ToArray();

        internal static IEnumerable<T> Find<T>(bool includeInactive) where T : Object
        {
            foreach (var go in GameObject.All.ToArray())
            {
                if (go.Destroyed || !includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }

                if (go is T t)
                {
                    yield return t;
                }

                foreach (var c in go.Components.ToArray())
                {
                    if (c is T tc && !c.Destroyed)
                    {
                        yield return tc;
                    }
                }
            }
        }
    }
}
