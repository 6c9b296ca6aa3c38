/*
 * Loads the Menu scene through NavigationManager with a slider-based progress shower. It checks
 * the StartedLoadingScene event, the active scene, that the new scene's behaviour ran Start, and
 * that the slider ends full. Dispose destroys the shower and loads the Empty scene so the next
 * tests begin from a blank scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using Xunit;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Navigation.Tests
{
    public class NavigationManagerTests : IDisposable
    {
        private SliderShowProgresBehaviour shower;

        /// <summary>
        /// Leaves an empty scene for the tests that come next.
        /// </summary>
        public void Dispose()
        {
            Object.Destroy(shower.gameObject);
            SceneManager.LoadScene("Empty");
            PlayerLoop.Step(0.025f);
        }

        private class StartProbe : MonoBehaviour
        {
            /// <summary>
            /// Static so the test can still read it after the probe's object lives in the loaded
            /// scene; it is reset before each load.
            /// </summary>
            public static bool Started;

            private void Start()
            {
                Started = true;
            }
        }

        [Fact]
        public void Loading_a_scene_starts_its_behaviours_and_fills_the_progress_shower()
        {
            StartProbe.Started = false;
            SceneManager.Register("Menu", () => new GameObject("Menu").AddComponent<StartProbe>());
            shower = new GameObject("Root", typeof(Slider)).AddComponent<SliderShowProgresBehaviour>();
            // Kept across the scene load, because otherwise loading Menu would destroy the slider
            // the test checks afterwards.
            Object.DontDestroyOnLoad(shower.gameObject);
            var started = (WxScene?) null;
            NavigationManager.Instance.StartedLoadingScene += scene => started = scene;

            NavigationManager.Instance.LoadScene(WxScene.Menu, shower);
            PlayerLoop.StepFor(0.5f);

            Assert.Equal(WxScene.Menu, started);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(StartProbe.Started);
            Assert.Equal(1f, shower.GetComponent<Slider>().value);
        }
    }
}
