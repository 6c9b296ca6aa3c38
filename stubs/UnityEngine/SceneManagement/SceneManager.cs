// Part of the Unity engine stand-in: UnityEngine.SceneManagement.SceneManager. Scenes are not written
// here: the program registers, by name, what builds each scene's objects (Register), and an unregistered
// scene loads empty. Loading a scene destroys the objects of the loaded scene except those kept
// with DontDestroyOnLoad, then builds the new scene and wakes its objects once all are built (Awake,
// OnEnable), as Unity does after reading a scene. LoadScene loads at the start of the next frame;
// LoadSceneAsync moves its progress up over a few frames, holds it at 0.9 while allowSceneActivation is
// false, and then loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene(-1, "DontDestroyOnLoad");

        private const int LoadingFrames = 3;

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, AsyncOperation Operation)> Pending = new List<(string, AsyncOperation)>();

        private static Scene active = new Scene(1, "Untitled");
        private static int lastHandle = 1;

        /// <summary>Registers what builds the scene of that name: it creates the scene's GameObjects.</summary>
        public static void Register(string sceneName, Action build) => Builders[sceneName] = build;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Pending.Add((sceneName, null));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Pending.Add((sceneName, operation));
            return operation;
        }

        /// <summary>Moves the pending loads on; the player loop calls it at the start of each frame.</summary>
        internal static void Tick()
        {
            foreach (var load in Pending.ToArray())
            {
                var operation = load.Operation;
                if (operation != null)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.9f / LoadingFrames);
                    if (operation.progress < 0.9f || !operation.allowSceneActivation)
                    {
                        continue;
                    }
                }

                Pending.Remove(load);
                Load(load.Name);
                operation?.Complete();
            }
        }

        private static void Load(string sceneName)
        {
            foreach (var go in GameObject.All.ToArray())
            {
                if (go.transform.parent == null && go.scene != DontDestroyOnLoadScene)
                {
                    Object.DestroyImmediate(go);
                }
            }

            active = new Scene(++lastHandle, sceneName);

            var existing = new HashSet<GameObject>(GameObject.All);
            Lifecycle.Hold++;
            try
            {
                if (Builders.TryGetValue(sceneName, out var build))
                {
                    build();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Lifecycle.Hold--;
            }

            foreach (var root in GameObject.All.Where(go => !existing.Contains(go) && go.transform.parent == null).ToArray())
            {
                Lifecycle.WakeTree(root);
            }
        }
    }
}
