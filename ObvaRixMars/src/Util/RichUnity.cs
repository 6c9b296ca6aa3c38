/*
 * Platform checks, an iOS frame-rate switch, and small conversions for colors, Dropdowns,
 * LayerMasks and Text.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ObvaRix.Mars.Util
{
    public static class RichUnity
    {
        public static bool IsAnyEditor()
        {
            return Application.platform == RuntimePlatform.WindowsEditor ||
                   Application.platform == RuntimePlatform.OSXEditor ||
                   Application.platform == RuntimePlatform.LinuxEditor;
        }

        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsApple()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static void UnlockFps(bool isUnlock)
        {
            // Only the iPhone player changes its target rate: 60 when unlocked, 30 otherwise.
            // Other platforms keep their setting.
            if (RichUnity.IsApple())
            {
                Application.targetFrameRate = isUnlock ? 60 : 30;                
            }
        }

        public static bool IsLegacyDevice()
        {
            return false;
        }

        public static Color TryParseColor(this string hexString)
        {
            Color color = Color.white;
            // Accepts HTML-style strings such as "#FF8800" or "red"; the success flag from
            // ColorUtility is not passed on.
            ColorUtility.TryParseHtmlString(hexString, out color);
            return color;
        }

        public static string GetSelected(this Dropdown view)
        {
            return view.options[view.value].text;
        }

        public static void SetValue(this Dropdown view, int index)
        {
            // Indexes at or past the option count are ignored, leaving the selection unchanged.
            if (view.options.Count > index)
            {
                view.value = index;
            }
        }

        public static void SetValue(this Dropdown view, string value)
        {
            // Matches the first option whose text is exactly equal; no match leaves the selection
            // unchanged.
            var index = view.options.FindIndex(d => d.text == value);
            if (-1 != index)
            {
                view.SetValue(index);
            }
        }

        public static int GetIndex(this LayerMask mask)
        {
            // Gives the layer number of a single-layer mask; for example, a value of 256 yields 8.
            return (int)Mathf.Log((uint)mask.value, 2);
        }

        public static void SetString(this Text text, string s)
        {
            text.text = s;
        }
    }
}
