// The player example: it does the Unity player's part for the game's scripts and no more. It builds the
// Root scene's objects that the scripts look up (what the scene file holds: RootBehaviour with its
// progress slider, and the scene's shared UI with the popup prefab), loads the Root scene, starts a match
// host for each room that a client opens on the realtime stand-in (the realtime server's part), writes
// what the screen shows (the scene and its popups) to the console, and runs the player loop until it is
// stopped (Ctrl+C). The game finds the HTTP game server through the META_SERVERS setting (an environment
// variable).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Views.ProgressVisualization;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Root;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Program
    {
        private static readonly HashSet<PopupBehaviour> Shown = new HashSet<PopupBehaviour>();
        private static string scene = SceneManager.GetActiveScene().name;

        public static void Main()
        {
            Setup();
            LoadBalancingServer.RoomOpened += room => PlayerLoop.Post(() => new HiveHost(room));
            PlayerLoop.Frame += Show;
            var stopped = false;
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                stopped = true;
            };
            SceneManager.LoadScene(WxScene.Root.GetNameScene());
            PlayerLoop.Run(() => stopped);
            Application.Quit();
        }

        /// <summary>
        /// Registers the scenes' builders; a scene not registered here loads empty.
        /// </summary>
        public static void Setup()
        {
            SceneManager.Register(WxScene.Root.GetNameScene(), BuildRoot);
        }

        private static void BuildRoot()
        {
            new GameObject("Root", typeof(Slider), typeof(SliderShowProgresBehaviour), typeof(RootBehaviour));
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var shared = new GameObject("SharedUi").AddComponent<SharedUiPresenterBehaviour>();
            Set(shared, "scene", WxScene.Root);
            Set(shared, "currentCanvasTransform", canvas.transform);
            Set(shared, "popupPrefab", PopupPrefab(prefabs.transform));
        }

        /// <summary>
        /// A popup with a title, a body, a spinner, a close button and a row of buttons made from a
        /// button prefab, whose Button calls its PopupButtonBehaviour.OnClick.
        /// </summary>
        public static GameObject PopupPrefab(Transform prefabs)
        {
            var button = Child(prefabs, "Button", typeof(Image), typeof(Button)).AddComponent<PopupButtonBehaviour>();
            button.GetComponent<Button>().onClick.AddPersistentListener(button.OnClick);
            var label = Child(button.transform, "Text", typeof(Text), typeof(Shadow));
            Set(button, "button", button.GetComponent<Button>());
            Set(button, "background", button.GetComponent<Image>());
            Set(button, "buttonText", label.GetComponent<Text>());
            Set(button, "textShadow", label.GetComponent<Shadow>());
            var popup = Child(prefabs, "Popup").AddComponent<PopupBehaviour>();
            var buttons = Child(popup.transform, "Buttons", typeof(RectTransform)).AddComponent<PopupButtonsBehaviour>();
            Set(buttons, "buttonPrefab", button.gameObject);
            Set(popup, "buttonsBehaviour", buttons);
            Set(popup, "spiner", Child(popup.transform, "Spinner", typeof(Image)).GetComponent<Image>());
            Set(popup, "titleText", Child(popup.transform, "Title", typeof(Text)).GetComponent<Text>());
            Set(popup, "bodyText", Child(popup.transform, "Body", typeof(Text)).GetComponent<Text>());
            Set(popup, "closeButton", Child(popup.transform, "Close", typeof(Button)).GetComponent<Button>());
            return popup.gameObject;
        }

        private static GameObject Child(Transform parent, string name, params Type[] components)
        {
            var child = new GameObject(name, components);
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>
        /// Sets a serialized field, as loading the scene does.
        /// </summary>
        private static void Set(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }

        /// <summary>
        /// Writes the scene that comes in, and each popup that comes onto a canvas, once while it
        /// stays there.
        /// </summary>
        private static void Show()
        {
            if (scene != (scene = SceneManager.GetActiveScene().name))
            {
                Console.WriteLine($"Scene: {scene}");
            }

            var onScreen = Object.FindObjectsOfType<PopupBehaviour>()
                .Where(p => p.gameObject.activeInHierarchy && p.transform.parent.GetComponent<Canvas>() != null)
                .ToList();
            foreach (var popup in onScreen.Where(Shown.Add))
            {
                var buttons = popup.GetComponentsInChildren<PopupButtonBehaviour>().Select(b => $"[{b.ButtonText}]");
                Console.WriteLine($"Popup: {popup.TitleText}: {popup.BodyText} {string.Join(" ", buttons)}");
            }

            Shown.IntersectWith(onScreen);
        }
    }
}
