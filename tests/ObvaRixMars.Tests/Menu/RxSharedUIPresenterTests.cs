/*
 * Exercises the shared UI popup helpers on a presenter set up as the Menu scene holds it. The
 * constructor rebuilds that presenter before each test, because xUnit makes a new instance of the
 * class per test. Each test presses a popup button by its text through Press. It then checks what
 * the observable handed on and whether the popup or the processing view is still shown.
 */
using System;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using Xunit;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.SharedElements.Tests
{
    public class RxSharedUIPresenterTests
    {
        public RxSharedUIPresenterTests()
        {
            Presenter();
        }

        /// <summary>The Menu scene's shared UI as the scene holds it: a presenter with the player's popup prefab.</summary>
        internal static void Presenter()
        {
            var prefabs = new GameObject("Prefabs");
            // The prefabs' parent stays inactive, so the popup and process prefabs under it are
            // inactive templates rather than live views.
            prefabs.SetActive(false);
            var presenter = new GameObject("SharedUi").AddComponent<SharedUiPresenterBehaviour>();
            Set(presenter, "currentCanvasTransform", new GameObject("Canvas").transform);
            Set(presenter, "scene", WxScene.Menu);
            Set(presenter, "popupPrefab", global::Player.Program.PopupPrefab(prefabs.transform));
            var process = new GameObject("Process");
            process.transform.SetParent(prefabs.transform, false);
            Set(presenter, "processingViwerPrefab", process);
        }

        /// <summary>
        /// Unlike MenuScene.Set, this looks only at the non-public fields visible on the concrete
        /// type.
        /// </summary>
        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>Presses the button of a popup on the screen, as a tap does.</summary>
        internal static void Press(string buttonText) =>
            Object.FindObjectsOfType<PopupButtonBehaviour>().First(b => b.ButtonText == buttonText)
                .GetComponent<Button>().onClick.Invoke();

        [Fact]
        public void A_make_sure_popup_hands_the_chosen_button_back_and_closes()
        {
            bool? answer = null;
            new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Menu, popup => popup.InitButtons("NO", "YES"), "YES")
                .Subscribe(x => answer = x);

            Press("YES");

            // The third argument names the confirming button, so pressing YES hands on true.
            Assert.True(answer);
            Assert.Empty(Object.FindObjectsOfType<PopupBehaviour>());
        }

        [Fact]
        public void An_error_shows_a_popup_that_hands_the_pressed_button_on_and_the_error_goes_on()
        {
            string pressed = null;
            Exception error = null;
            Observable.Throw<int>(new InvalidOperationException())
                .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) => popup.InitButtons("RETRY"), name => pressed = name)
                .Subscribe(_ => { }, ex => error = ex);

            Press("RETRY");

            Assert.Equal("RETRY", pressed);
            // The popup does not swallow the failure: after the press the original exception still
            // reaches the subscriber.
            Assert.IsType<InvalidOperationException>(error);
        }

        [Fact]
        public void A_failed_request_leaves_the_process_view_up_for_another_that_still_runs()
        {
            // The view that each request through AsProcessView shows while it runs.
            var view = SharedUiPresenterBehaviour.ShowProcess(WxScene.Menu);
            // The view is made once and then hidden, so the checks below see only what
            // AsProcessView does to it.
            SharedUiPresenterBehaviour.HideProcess(WxScene.Menu, false);
            var running = new Subject<int>();
            running.AsProcessView(WxScene.Menu).Subscribe(_ => { });

            Observable.Throw<int>(new InvalidOperationException()).AsProcessView(WxScene.Menu).Subscribe(_ => { }, _ => { });

            // The failed request has ended, but the one still running keeps the view up.
            Assert.True(view.activeSelf);
            running.OnCompleted();
            Assert.False(view.activeSelf);
        }
    }
}
