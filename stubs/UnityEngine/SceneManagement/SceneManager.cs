// Part of the Unity engine stand-in: UnityEngine.SceneManagement.SceneManager. Scenes are not written
// here: the program registers, by name, what builds each scene's objects (Register), and an unregistered
// scene loads empty. Loading a scene (Single) destroys the objects of the loaded scenes except those kept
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
        internal static readonly List<Scene> Loaded = new List<Scene>();
        internal static readonly Scene DontDestroyOnLoadScene = new Scene(-1, "DontDestroyOnLoad");

        private const int LoadingFrames = 3;

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)> Pending =
            new List<(string, LoadSceneMode, AsyncOperation)>();

        private static Scene active = new Scene(1, "Untitled");
        private static int lastHandle = 1;

        static SceneManager() => Loaded.Add(active);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => Loaded.Count;

        /// <summary>Registers what builds the scene of that name: it creates the scene's GameObjects.</summary>
        public static void Register(string sceneName, Action build) => Builders[sceneName] = build;

        public static Scene GetActiveScene() => active;

        public static Scene GetSceneByName(string name) => Loaded.FirstOrDefault(s => s.name == name);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Pending.Add((sceneName, mode, null));

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            Pending.Add((sceneName, mode, operation));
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
                Load(load.Name, load.Mode);
                operation?.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.All.ToArray())
                {
                    if (go.transform.parent == null && go.scene != DontDestroyOnLoadScene)
                    {
                        Object.DestroyImmediate(go);
                    }
                }

                Loaded.Clear();
            }

            var scene = new Scene(++lastHandle, sceneName);
            Loaded.Add(scene);
            var previous = active;
            active = scene;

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

            if (mode == LoadSceneMode.Additive)
            {
                active = previous;
            }

            foreach (var root in GameObject.All.Where(go => !existing.Contains(go) && go.transform.parent == null).ToArray())
            {
                Lifecycle.WakeTree(root);
            }

            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
