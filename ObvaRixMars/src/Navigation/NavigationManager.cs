using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Scenes.Root;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation
{
    /// <summary>
    /// Moves between the scenes. A load shows its progress as one part of a progress shower.
    /// </summary>
    public class NavigationManager
    {
        public static NavigationManager Instance { get; } = new NavigationManager();

        public event Action<WxScene> StartedLoadingScene;

        /// <summary>
        /// The shower of the loads that are not given one.
        /// </summary>
        public SliderShowProgresBehaviour ProgressShower { get; set; }

        /// <summary>
        /// reInit runs the root scene's start chain again from the beginning once the scene is in,
        /// as a restart of the game needs (see RootBehaviour.ReInit).
        /// </summary>
        public void LoadScene(WxScene scene, SliderShowProgresBehaviour progress = null, bool resetProgress = false, bool reInit = false)
        {
            LoadSceneObservable(scene, progress != null ? progress : ProgressShower, resetProgress)
                .Subscribe(operation =>
                {
                    if (reInit)
                    {
                        operation.completed += loaded => RootBehaviour.ReInit();
                    }
                }, ex => WxLogger.Err(ex));
        }

        public void LoadSceneSync(WxScene scene)
        {
            StartedLoadingScene?.Invoke(scene);
            SceneManager.LoadScene(scene.GetNameScene());
        }

        /// <summary>
        /// The scene starts loading at once and waits, loaded, until the observable is subscribed:
        /// it then completes the progress part and lets the scene in.
        /// </summary>
        public IObservable<AsyncOperation> LoadSceneObservable(WxScene scene, SliderShowProgresBehaviour progress, bool resetProgress = false)
        {
            if (resetProgress)
            {
                progress.SafeResetAll();
            }

            StartedLoadingScene?.Invoke(scene);
            var sceneName = scene.GetNameScene();
            var operation = SceneManager.LoadSceneAsync(sceneName);
            operation.allowSceneActivation = false;
            return operation.ToObservable(progress, 1f, sceneName)
                .Select(loaded =>
                {
                    loaded.allowSceneActivation = true;
                    return loaded;
                });
        }
    }
}
