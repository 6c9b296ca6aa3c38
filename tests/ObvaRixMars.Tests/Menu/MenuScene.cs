/*
 * Builds menu behaviours for tests and gives reflection access to their fields. Make creates the
 * object inactive, fills it through Fill, runs the caller's setup, then activates it and steps
 * once. Fill and Made recurse into each newly made behaviour, with the depth counting down from
 * two. Placed creates every placeholder object under the component being filled. Get and Set find
 * a field by walking up the base types.
 */
using System;
using System.Reflection;
using ObvaRix.Mars.Settings.Meta;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// A behaviour of the Menu scene as the scene file would hold it: on its own object, with each
    /// serialized reference that is still empty filled with a plain object of its type (the game's
    /// behaviours filled in turn, to a depth).
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// DeclaredOnly lets each step of a base-type walk see just that type's own fields,
        /// including the private ones of base classes.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static T Make<T>(Action<T> before = null) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            // The object stays inactive until the fields are filled and the setup has run, so its
            // enable callbacks see the finished wiring.
            go.SetActive(false);
            var behaviour = go.AddComponent<T>();
            Fill(behaviour, 2);
            before?.Invoke(behaviour);
            go.SetActive(true);
            PlayerLoop.Step(0.02f);
            return behaviour;
        }

        public static T Get<T>(object target, string field)
        {
            return (T) FieldOf(target.GetType(), field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            FieldOf(target.GetType(), field).SetValue(target, value);
        }

        private static void Fill(Component component, int depth)
        {
            // The walk stops at the first base type outside the game's assembly, so the fields of
            // Unity's own base classes are left alone.
            for (var type = component.GetType(); type != null && type.Assembly == typeof(MetaManager).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Fields))
                {
                    // Unity objects are tested with their overloaded equality, so a destroyed
                    // reference also counts as empty. Value-type fields are never null and are
                    // never filled.
                    var empty = field.GetValue(component) is Object o ? o == null : field.GetValue(component) == null;
                    // Only fields Unity would serialize, public or marked SerializeField, and not
                    // readonly, are filled.
                    if (empty && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        field.SetValue(component, Made(field.FieldType, field.Name, component.transform, depth));
                    }
                }
            }
        }

        private static object Made(Type type, string name, Transform parent, int depth)
        {
            // Arrays of Unity objects get two elements, each named with its index, so a field
            // named slots gets slots0 and slots1, at the same depth.
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                var array = Array.CreateInstance(type.GetElementType(), 2);
                for (var i = 0; i < array.Length; i++)
                {
                    array.SetValue(Made(type.GetElementType(), name + i, parent, depth), i);
                }

                return array;
            }

            var unity = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            // Types that cannot be placed on an object are handled here. Non-abstract Unity
            // objects are created directly and named after the field, and everything else stays
            // null.
            if (!unity || type.IsAbstract)
            {
                if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                {
                    return null;
                }

                var asset = (Object) Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }

            var made = Placed(type, name, parent);
            // Starting from Make's depth of two, the made behaviour, its references and their
            // references are filled. A fourth level is placed but left empty.
            if (depth > 0 && made is MonoBehaviour behaviour)
            {
                Fill(behaviour, depth - 1);
            }

            return made;
        }

        /// <summary>
        /// A new GameObject of the name under the parent, as a scene file holds one: the object, its Transform, or
        /// a component of the type on it (a Button with its Image and text).
        /// </summary>
        internal static object Placed(Type type, string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(GameObject) ? (object) go : go.transform;
            }

            var component = go.AddComponent(type);
            if (component is Button)
            {
                go.AddComponent<Image>();
                new GameObject("text", typeof(RectTransform), typeof(Text)).transform.SetParent(go.transform);
            }

            return component;
        }

        private static FieldInfo FieldOf(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Fields);
                if (field != null)
                {
                    return field;
                }
            }

            // Reached when no type in the chain declares the name.
            throw new MissingFieldException(name);
        }
    }
}
