/*
 * Builds a navigation root with two child views, opens the first and then the shop, and checks two
 * things. The shop must hide the first while leaving it open underneath, and going back must close
 * the shop and make the first active again.
 */
using UnityEngine;
using ObvaRix.Mars.Navigation.UINavigation;
using Xunit;

namespace ObvaRix.Mars.Scenes.Menu.Tests
{
    public class MenuNavigationTests
    {
        /// <summary>
        /// Creates a named child object under the parent and returns the new component on it.
        /// </summary>
        private static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        [Fact]
        public void An_opened_view_shows_over_the_one_before_it_and_back_shows_that_one_again()
        {
            var root = new GameObject("Navigation").AddComponent<UiNavogationItemsBehaviour>();
            var first = Child<UiNavogationItemBehaviour>(root, "FirstView");
            var shop = Child<UiNavogationItemBehaviour>(root, "Shop");
            var updates = 0;
            root.UpdatedNavigationTree += () => updates++;
            root.InitAllChild();
            first.Open();

            shop.Open();

            Assert.True(shop.gameObject.activeSelf);
            Assert.False(first.gameObject.activeSelf);
            Assert.True(first.IsOpen && !first.IsActive);
            Assert.Same(shop, root.CurrentItem);

            root.NavigateBack();

            Assert.False(shop.IsOpen || shop.gameObject.activeSelf);
            Assert.True(first.IsActive);
            // Three tree updates are counted from the moment the handler was added, across the
            // init, the two opens and the back.
            Assert.Equal(3, updates);
        }
    }
}
