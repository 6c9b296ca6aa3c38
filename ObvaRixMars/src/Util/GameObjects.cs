/*
 * Helpers for switching GameObjects and components on or off, setting button labels, and
 * collecting all descendants of a set of objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Util
{
    public static class GameObjects
    {
        public static void NotActive (params GameObject[] objects)
        {
            foreach (var t in objects)
            {
                // Unity's bool conversion skips null and destroyed objects, so the array may
                // contain them.
                if (t)
                {
                    t.SetActive(false);
                }
            }
        }

        public static void Active (params GameObject[] objects)
        {
            foreach (var t in objects)
            {
                if (t)
                {
                    t.SetActive(true);
                }
            }
        }

        public static void Active (params MonoBehaviour[] objects)
        {
            // Unity's overloaded null comparison drops null and destroyed components before their
            // gameObject is read.
            Active(objects.Where(o => null != o).Select(o => o.gameObject).ToArray());
        }

        public static void NotActive (params MonoBehaviour[] objects)
        {
            NotActive(objects.Where(o => null != o).Select(o => o.gameObject).ToArray());
        }

        public static void SetText (this Button button, string text)
        {
            button.GetComponentInChildren<Text>().text = text;
        }

        /// <summary>
        /// GetComponents includes the Transform, so a count of 1 plus no children means nothing
        /// else is attached.
        /// </summary>
        public static bool IsEmptyUnsafe (this GameObject gameObject)
        {
            var components = gameObject.GetComponents<Component>();
            var childCount = gameObject.transform.childCount;
            return (1 == components.CountSafe()) && 0 == childCount;
        }

        /// <summary>
        /// Returns every descendant of the given objects but not the objects themselves. For each
        /// object, its direct children come first, followed by each child's own descendants in
        /// turn.
        /// </summary>
        public static List<GameObject> Flatten (GameObject[] gameObjects)
        {
            var result = new List<GameObject>();
            result.AddRange(gameObjects.SelectMany(Flatten));
            return result;
        }

        static List<GameObject> Flatten (GameObject gameObject)
        {
            var result = new List<GameObject>();
            var children = gameObject.transform.GetChildren();
            result.AddRange(children);
            result.AddRange(children.SelectMany(Flatten).ToList());
            return result;
        }
    }
}
