/*
 * Maps WxScene values to fixed display names and back, with one static dictionary serving both
 * directions. Unknown input either way is logged through WxLogger and answered with a fallback
 * value instead of an exception.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Navigation
{
    public static class NavigationSceneExtentions
    {
        public static string GetNameScene(this WxScene boxType)
        {
            // A missing key falls back to whichever name the dictionary enumerates first.
            if (NamesDictionary.TryGetValue(boxType, out var name))
            {
                return name;
            }

            WxLogger.Err($"Do NOT have Scene name '{boxType}'");
            return NamesDictionary.Values.First();
        }

        public static WxScene GetNavigationScene(string name)
        {
            var returnValue = WxScene.Root;
            if (null == name)
            {
                return returnValue;
            }
            
            // This is a linear, case-sensitive search over the names, so "Menu" gives WxScene.Menu
            // while "menu" is logged and gives Root.
            var pair = NamesDictionary.FirstOrDefault(x => x.Value.Equals(name));
            // A miss yields the default pair, whose string is null, and every stored name is
            // non-null, so this compare only fails on a miss.
            if (!pair.Equals(default(KeyValuePair<WxScene, string>)))
            {
                returnValue = pair.Key;
            }
            else
            {
                WxLogger.Err($"Do NOT have Scene name '{name}'");
            }
            return returnValue;
        }

        private static readonly Dictionary<WxScene, string> NamesDictionary = new Dictionary<WxScene, string>
        {
            {WxScene.Root, "Root"},
            {WxScene.Menu, "Menu"},
            {WxScene.Hive, "Hive"},
        };
    }
}
