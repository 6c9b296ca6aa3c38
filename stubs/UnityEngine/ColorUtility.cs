// Part of the Unity engine stand-in: UnityEngine.ColorUtility, colours from HTML strings ("#RGB",
// "#RRGGBB", "#RRGGBBAA" or a few colour names).
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }

            if (!htmlString.StartsWith("#"))
            {
                // Only these six names are known here; Unity also takes many others, such as cyan,
                // green or orange.
                switch (htmlString.ToLowerInvariant())
                {
                    case "white": color = Color.white; return true;
                    case "black": color = Color.black; return true;
                    case "red": color = Color.red; return true;
                    case "blue": color = Color.blue; return true;
                    case "yellow": color = Color.yellow; return true;
                    case "gray": color = Color.gray; return true;
                    default: return false;
                }
            }

            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var wide = "";
                foreach (var c in hex)
                {
                    wide += new string(c, 2);
                }

                hex = wide;
            }

            if (hex.Length != 6 && hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                return false;
            }

            if (hex.Length == 6)
            {
                value = (value << 8) | 0xFF;
            }

            color = new Color((value >> 24 & 0xFF) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
            return true;
        }
    }
}
