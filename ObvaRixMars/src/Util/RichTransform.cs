/*
 * Transform helpers for destroying all children, listing direct children, and getting the first
 * child.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObvaRix.Mars.Util {
    public static class RichTransform {
        public static Transform ClearUnsafe (this Transform t, bool immediate = false) {
            if (immediate) {
                // The children are copied to a list first, because DestroyImmediate removes each
                // child from the hierarchy while the loop runs.
                t.Cast<Transform>().ToList().ForEach(c => Object.DestroyImmediate(c.gameObject));
            } else {
                // Destroy is deferred to the end of the frame, so the children still count as
                // children until then.
                foreach (Transform child in t) {
                    Object.Destroy(child.gameObject);
                }
            }

            return t;
        }

        public static List<GameObject> GetChildren (this Transform t) {
            var children = new List<GameObject>();
            if (null == t) {
                return children;
            }
            foreach (Transform child in t) {
                children.Add(child.gameObject);
            }

            return children;
        }

        public static GameObject GetFirstChild (this Transform t) {
            return t.childCount == 0 ? null : t.GetChild(0).gameObject;
        }
    }
}
