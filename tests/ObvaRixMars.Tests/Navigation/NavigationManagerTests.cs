using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using Xunit;

namespace ObvaRix.Mars.Navigation.Tests
{
    public class NavigationManagerTests
    {
        private class StartProbe : MonoBehaviour
        {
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
            var shower = new GameObject("Root", typeof(Slider)).AddComponent<SliderShowProgresBehaviour>();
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
