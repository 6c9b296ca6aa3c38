// Part of the Unity engine stand-in: Instantiate's copy. A GameObject is copied with its children and
// components; each component is made new (its field initializers run) and then takes the original's
// serialized fields (public or [SerializeField], not [NonSerialized]), with references into the copied
// hierarchy pointed at their copies and serializable plain objects copied too, as Unity does. The copy wakes once it is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloning
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, (Vector3 Position, Quaternion Rotation)? at)
            where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var shallow = original.CloneShallow();
                shallow.name = original.name + "(Clone)";
                return (T) shallow;
            }

            var map = new Dictionary<Object, Object>();
            Lifecycle.Hold++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, (Component) pair.Value, map);
                    }
                }

                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, worldPositionStays);
                if (at.HasValue)
                {
                    copy.transform.position = at.Value.Position;
                    copy.transform.rotation = at.Value.Rotation;
                }

                foreach (var value in map.Values)
                {
                    if (value is Component component && !(value is Transform))
                    {
                        Lifecycle.Added(component);
                    }
                }
            }
            finally
            {
                Lifecycle.Hold--;
            }

            if (Lifecycle.Hold == 0)
            {
                Lifecycle.WakeTree(copy);
            }

            return (T) map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Transform) Activator.CreateInstance(source.transform.GetType(), true));
            copy.SetActive(source.activeSelf);
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.Components)
            {
                if (!(component is Transform) && !component.Destroyed)
                {
                    var made = (Component) Activator.CreateInstance(component.GetType(), true);
                    made.gameObject = copy;
                    copy.Components.Add(made);
                    map[component] = made;
                }
            }

            foreach (Transform child in source.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.Children.Add(childCopy.transform);
            }

            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                var own = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(Declared))
                {
                    if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)
                        || !own && !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !Serializable(field.FieldType))
                    {
                        continue;
                    }

                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }

            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.IsSerializable && type.Assembly != typeof(object).Assembly;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var arrayCopy = (Array) array.Clone();
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Remap(array.GetValue(i), map), i);
                    }

                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList) Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Remap(item, map));
                    }

                    return listCopy;
                // A plain object is copied as its runtime type, and a null one stays null; Unity
                // copies such a field as its declared type, and gives a null one back as a new
                // instance.
                case object plain when plain.GetType().IsClass && Serializable(plain.GetType()) && !(plain is string):
                    var plainCopy = Activator.CreateInstance(plain.GetType(), true);
                    CopyFields(plain, plainCopy, map);
                    return plainCopy;
                default:
                    return value;
            }
        }
    }
}
