/*
 * Checks the spray button's cooldown. The button is built inactive and its private fill image is
 * set by reflection before it is enabled. Two cooldowns are then started three seconds apart,
 * which shows that the second one restarts the wait rather than adding to it.
 */
using System.Reflection;
using ObvaRix.Mars.Behaviours.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Hive
{
    public class SprayButtonTests
    {
        [Fact]
        public void Spray_cooldown_holds_the_button_for_five_seconds_and_a_restart_begins_them_again()
        {
            var go = new GameObject("spray");
            go.SetActive(false);
            var button = go.AddComponent<Button>();
            var spray = go.AddComponent<SprayButtonBehaviour>();
            var fill = new GameObject("fill").AddComponent<Image>();
            typeof(SprayButtonBehaviour).GetField("cooldownImage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(spray, fill);
            go.SetActive(true);
            PlayerLoop.Step(0.1f);

            spray.SprayButtonCooldown();
            PlayerLoop.StepFor(3f, 0.1f);
            Assert.False(button.interactable);
            // Three of five seconds gives a fill of 0.6, which the range allows for with a step of
            // slack.
            Assert.InRange(fill.fillAmount, 0.5f, 0.7f);

            spray.SprayButtonCooldown();
            PlayerLoop.StepFor(4f, 0.1f);
            // This is seven seconds after the first start, past its five, so the button stays off
            // only because the count began again.
            Assert.False(button.interactable);

            PlayerLoop.StepFor(1.5f, 0.1f);
            Assert.True(button.interactable);
            Assert.Equal(1f, fill.fillAmount);
            Object.Destroy(go);
        }
    }
}
