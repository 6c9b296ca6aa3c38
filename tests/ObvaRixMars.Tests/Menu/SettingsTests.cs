/*
 * Checks that moving the graphics settings' quality slider changes the global quality level, with
 * one slider position for each level.
 */
using ObvaRix.Mars.Scenes.Menu.Settings;
using ObvaRix.Mars.Settings;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Menu
{
    public class SettingsTests
    {
        [Fact]
        public void The_graphics_slider_sets_each_quality_level_and_reads_it_back()
        {
            // The factory callback gives the slider a maximum of 2, so positions 0, 1 and 2 are
            // all in range for the three levels.
            var graphics = MenuScene.Make<GraphicsSettingsBehaviour>(g => MenuScene.Get<Slider>(g, "qualitySlider").maxValue = 2);
            var slider = MenuScene.Get<Slider>(graphics, "qualitySlider");

            foreach (var (position, quality) in new[] {(0, Quality.Fast), (2, Quality.Improved), (1, Quality.Normal)})
            {
                slider.value = position;
                Assert.Equal(quality, Quality.Current);
            }
        }
    }
}
