// Part of the Unity engine stand-in: sends MonoBehaviours Unity's messages in Unity's order. A behaviour
// wakes (Awake, then OnEnable) when its GameObject is first active in the hierarchy; Start runs before its
// first Update; each frame runs FixedUpdate, Update, the coroutines, LateUpdate, the end-of-frame
// coroutines and then the destroys that are due (OnDisable, then OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object Target, float At)> Destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>While above zero (a scene or a clone being built), added behaviours wait to be woken.</summary>
        internal static int Hold;

        internal static bool InFrame { get; private set; }

        internal static bool InEndOfFrame { get; private set; }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Behaviours.Add(behaviour);
                if (Hold == 0 && component.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        /// <summary>The GameObject became active or inactive in the hierarchy.</summary>
        internal static void HierarchyChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                if (Hold == 0)
                {
                    WakeTree(go);
                }

                return;
            }

            foreach (var t in Tree(go))
            {
                foreach (var behaviour in t.gameObject.Components.OfType<Behaviour>().ToArray())
                {
                    Refresh(behaviour);
                    (behaviour as MonoBehaviour)?.StopAllCoroutines();
                }
            }
        }

        /// <summary>Wakes the behaviours of the active part of the hierarchy that are not awake yet.</summary>
        internal static void WakeTree(GameObject go)
        {
            foreach (var t in Tree(go).ToArray())
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }

                foreach (var behaviour in t.gameObject.Components.OfType<Behaviour>().ToArray())
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        Wake(behaviour);
                    }
                }
            }
        }

        /// <summary>Sends OnEnable or OnDisable when the behaviour's enabled and active state changed.</summary>
        internal static void Refresh(Behaviour behaviour)
        {
            var live = behaviour.Awoken && behaviour.enabled && !behaviour.Destroyed && behaviour.gameObject.activeInHierarchy;
            if (live == behaviour.Live)
            {
                return;
            }

            behaviour.Live = live;
            Send(behaviour, live ? "OnEnable" : "OnDisable");
        }

        internal static void Send(Object target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour) || target.Destroyed)
            {
                return;
            }

            var method = Find(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }

            try
            {
                var result = method.Invoke(target, args);
                // Any message whose method returns an IEnumerator starts a coroutine in this stub;
                // Unity does this only for some messages, such as Start, and not for Awake or
                // Update.
                if (result is IEnumerator routine)
                {
                    ((MonoBehaviour) target).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends the message to every awake behaviour, as Unity does for application messages.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.Awoken)
                {
                    Send(behaviour, message, args);
                }
            }
        }

        internal static void DestroyLater(Object target, float delay)
        {
            if (!ReferenceEquals(target, null))
            {
                Destroys.Add((target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (ReferenceEquals(target, null) || target.Destroyed)
            {
                return;
            }

            switch (target)
            {
                case GameObject go:
                    var tree = Tree(go).ToArray();
                    go.transform.parentTransform?.Children.Remove(go.transform);
                    foreach (var t in tree)
                    {
                        foreach (var behaviour in t.gameObject.Components.OfType<Behaviour>().ToArray())
                        {
                            Unlive(behaviour);
                        }
                    }

                    var components = tree.SelectMany(t => t.gameObject.Components).ToArray();
                    foreach (var component in components)
                    {
                        Finish(component);
                    }

                    foreach (var component in components)
                    {
                        component.Destroyed = true;
                    }

                    foreach (var t in tree)
                    {
                        t.gameObject.Destroyed = true;
                        GameObject.All.Remove(t.gameObject);
                    }

                    break;
                case Transform _:
                    Debug.LogError("A transform can't be destroyed; destroy its GameObject");
                    break;
                case Component component:
                    if (component is Behaviour alive)
                    {
                        Unlive(alive);
                    }

                    Finish(component);
                    component.Destroyed = true;
                    component.gameObject.Components.Remove(component);
                    break;
                default:
                    target.Destroyed = true;
                    break;
            }
        }

        /// <summary>Runs the scripts' part of a frame; PlayerLoop.Step calls it.</summary>
        internal static void RunFrame()
        {
            InFrame = true;
            try
            {
                SceneManager.Tick();

                foreach (var behaviour in Behaviours.ToArray())
                {
                    if (behaviour.Live && !behaviour.Started)
                    {
                        behaviour.Started = true;
                        Send(behaviour, "Start");
                    }
                }

                // FixedUpdate is sent exactly once per frame in this stub; Unity sends it zero or
                // more times per frame, as the fixed time step requires.
                Update("FixedUpdate");
                Update("Update");
                Coroutines.Resume(false);
                Update("LateUpdate");

                InEndOfFrame = true;
                Coroutines.Resume(true);

                var due = Destroys.FindAll(d => d.At <= Time.time);
                Destroys.RemoveAll(d => d.At <= Time.time);
                foreach (var d in due)
                {
                    DestroyNow(d.Target);
                }
            }
            finally
            {
                InFrame = false;
                InEndOfFrame = false;
            }
        }

        internal static IEnumerable<Transform> Tree(GameObject go)
        {
            yield return go.transform;
            foreach (Transform child in go.transform)
            {
                foreach (var t in Tree(child.gameObject))
                {
                    yield return t;
                }
            }
        }

        private static void Wake(Behaviour behaviour)
        {
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
            }

            Refresh(behaviour);
        }

        private static void Unlive(Behaviour behaviour)
        {
            if (behaviour.Live)
            {
                behaviour.Live = false;
                Send(behaviour, "OnDisable");
            }

            (behaviour as MonoBehaviour)?.StopAllCoroutines();
        }

        /// <summary>Sends OnDestroy; the caller then marks the component destroyed.</summary>
        private static void Finish(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Behaviours.Remove(behaviour);
                if (behaviour.Awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }
        }

        private static void Update(string message)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.Live && behaviour.Started)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static MethodInfo Find(Type type, string message, int arity)
        {
            lock (Messages)
            {
                if (Messages.TryGetValue((type, message), out var found))
                {
                    return found;
                }

                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == message && !m.IsGenericMethod && m.GetParameters().Length == arity);
                }

                Messages[(type, message)] = found;
                return found;
            }
        }
    }
}
