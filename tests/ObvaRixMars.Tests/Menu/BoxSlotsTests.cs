/*
 * Drives one box slot of the menu against the test game server. Spending the victory points spawns
 * a bronze box, and a tap starts its three-hour unlock. The popup's skip-time button cuts thirty
 * minutes, and paying hard opens the box at once. A last tap opens it into the loot screen, where
 * an ad adds one more card. The behaviours are built with MenuScene, and the loot screen's wiring
 * is patched by hand in Make's setup step so that it is in place before that object first
 * activates.
 */
using System;
using System.Linq;
using System.Reflection;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.BoxOpenening;
using ObvaRix.Mars.Scenes.Menu.Boxes;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.SplashScreen;
using ObvaRix.Mars.Settings.Meta;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static ObvaRix.Mars.Tests.Menu.MenuJobsTests;

namespace ObvaRix.Mars.Tests.Menu
{
    public class BoxSlotsTests
    {
        private static MetaData Meta => MetaManager.Instance.MetaData;

        [Fact]
        public void A_spawned_box_is_unlocked_skipped_by_an_ad_and_by_hard_and_opened_into_the_loot_screen()
        {
            using (new GameServerFixture())
            {
                Boot();
                MenuScene.Make<MenuItemStorageBehaviour>();
                MenuScene.Make<MenuStylingBehaviour>();
                MenuScene.Make<SplashScreenBehaviour>();
                var popup = MenuScene.Make<RootMenuNavigationBehaviour>().SkipPopupBehaviour;
                var loot = MenuScene.Make<InitiatorOpeningBoxBehaviour>(i =>
                {
                    // The loot screen's card belongs to that screen.
                    var screen = MenuScene.Get<BoxOpenedBehaviour>(i, "boxOpenedBehaviour");
                    var card = MenuScene.Get<LootCardBehaviour>(screen, "lootCardBehaviour");
                    // The filler made the card a placeholder screen of its own. That placeholder
                    // is destroyed and the card is pointed at the real screen, so the card and the
                    // screen share one instance.
                    Object.DestroyImmediate(MenuScene.Get<BoxOpenedBehaviour>(card, "boxOpenedBehaviour").gameObject);
                    MenuScene.Set(card, "boxOpenedBehaviour", screen);
                    MenuScene.Set(screen, "cardRewardPrefab", MenuScene.Make<CardRewardBehaviour>().gameObject);
                    // Its bronze box model.
                    var models = MenuScene.Get<BoxModelSelectingBehaviour>(screen, "boxModelSelectedBehaviour");
                    // BoxObj is a private nested type, so the single bronze entry is created and
                    // filled by reflection. It goes into an array of that exact element type so
                    // that the field's array type matches.
                    var bronze = Activator.CreateInstance(typeof(BoxModelSelectingBehaviour).GetNestedType("BoxObj", BindingFlags.NonPublic));
                    MenuScene.Set(bronze, "BoxType", BoxType.Bronze);
                    MenuScene.Set(bronze, "BoxObjects", new GameObject[0]);
                    MenuScene.Set(bronze, "BoxAnimator", models.gameObject.AddComponent<Animator>());
                    var boxObjects = Array.CreateInstance(bronze.GetType(), 1);
                    boxObjects.SetValue(bronze, 0);
                    MenuScene.Set(models, "boxObjects", boxObjects);
                }).GetComponentInChildren<BoxOpenedBehaviour>(true);
                var boxes = MenuScene.Make<BoxSlotsBehaviour>();
                var slot = MenuScene.Get<BoxSlotBehaviour[]>(boxes, "slots")[0];
                string Time() => MenuScene.Get<Text>(slot, "timeText").text;
                void Tap() => MenuScene.Get<Button>(slot, "button").onClick.Invoke();

                var spawn = MenuScene.Get<Button>(boxes, "spawnButton");
                // The full ten of ten points is what lets the spawn button work; spending them
                // leaves it non-interactable.
                Assert.Equal("10 / 10", MenuScene.Get<Text>(boxes, "pointsText").text);
                spawn.onClick.Invoke();
                RunUntil(() => MenuScene.Get<Text>(slot, "typeText").text == "BRONZE");
                // The victory points went into the box.
                Assert.False(spawn.interactable);
                Tap();
                // The check accepts 02:59:xx as well, since the clock may have ticked a second
                // before the wait sees it.
                RunUntil(() => Time() == "03:00:00" || Time().StartsWith("02:59:"));

                Tap();
                RunUntil(() => popup.IsActive && MenuScene.Get<Text>(popup, "costText").text == "10");
                MenuScene.Get<Button>(popup, "skipTimeButton").onClick.Invoke();
                // The skip takes thirty minutes off, so 03:00:00 becomes 02:30:00, again allowing
                // one ticked second.
                RunUntil(() => Time() == "02:30:00" || Time().StartsWith("02:29:"));
                MenuScene.Get<Button>(popup, "openNowButton").onClick.Invoke();
                // Opening now spends the ten shown in the popup, leaving 90 hard, and it closes
                // the popup and marks the slot OPEN.
                RunUntil(() => Meta.Hard == 90 && !popup.IsOpen && Time() == "OPEN");

                Tap();
                RunUntil(() => loot.IsOpen);
                var cards = MenuScene.Get<Transform>(loot, "contentLayout").Cast<Transform>()
                    .Select(x => MenuScene.Get<Text>(x.GetComponent<CardRewardBehaviour>(), "countText").text);
                Assert.Equal(new[] {"x50", "x3"}, cards);
                Assert.Equal(1050, Meta.Soft);
                Assert.Equal(8, Meta.Cards.Single().Count);
                // An empty type text is how the slot shows that it no longer holds a box.
                Assert.Equal("", MenuScene.Get<Text>(slot, "typeText").text);

                // An ad on the loot screen adds a card.
                MenuScene.Get<Button>(loot, "showAdButton").onClick.Invoke();
                // The ad's card lifts the single card stack from 8 to 9, and one entry appears in
                // the ads list.
                RunUntil(() => Meta.Cards.Single().Count == 9);
                Assert.Single(MenuScene.Get<Transform>(loot, "adsContentLayout").Cast<Transform>());
            }
        }
    }
}
