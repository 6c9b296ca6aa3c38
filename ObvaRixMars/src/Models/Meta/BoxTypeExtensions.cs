/*
 * Converts box types to and from the string keys in NamesDictionary, and gives a display name for
 * the three premium boxes. Conversions in either direction log through WxLogger when a value is
 * missing rather than throwing, except GetKeyString.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
  public static class BoxTypeExtensions
  {
    private static readonly Dictionary<string, BoxType> NamesDictionary = new Dictionary<string, BoxType>
    {
      {"bronze", BoxType.Bronze},
      {"silver", BoxType.Silver},
      {"gold", BoxType.Gold},
      {"premium_1", BoxType.Premium1},
      {"premium_2", BoxType.Premium2},
      {"premium_3", BoxType.Premium3},
      {"special", BoxType.Special},
      {"fortune1", BoxType.Fortune1},
      {"fortune2", BoxType.Fortune2},
      {"fortune3", BoxType.Fortune3},
    };

    /// <summary>
    /// Only the premium boxes have a display name here; any other type falls through to the error
    /// branch in GetLocalizedString.
    /// </summary>
    private static readonly Dictionary<BoxType, string> ShopItemsNames = new Dictionary<BoxType, string>
    {
      {BoxType.Premium1, "Soldier's box".GetString()},
      {BoxType.Premium2, "Veteran's box".GetString()},
      {BoxType.Premium3, "Champion's box".GetString()}
    };


    public static string GetLocalizedString(this BoxType boxType)
    {
      if (!ShopItemsNames.TryGetValue(boxType, out string value))
      {
        // Execution continues, and value is left null by the failed TryGetValue, so callers
        // receive null.
        WxLogger.Err($"Do not have localized for box type '{boxType}'");
      }

      return value;
    }

    public static string GetKeyString(this BoxType boxType)
    {
      // A reverse linear scan of NamesDictionary. First throws InvalidOperationException for a
      // type with no key, such as BoxType.None.
      return NamesDictionary.First(x => x.Value == boxType).Key;
    }

    public static BoxType GetBoxTypeFromString(this string stringBoxType)
    {
      BoxType boxType = BoxType.None;
      // The null check keeps TryGetValue from throwing on a null key. A null string keeps
      // BoxType.None, while an unknown string leaves boxType as default(BoxType) written by the
      // failed TryGetValue.
      if (stringBoxType == null || !NamesDictionary.TryGetValue(stringBoxType, out boxType))
      {
        WxLogger.Warn($"Do not have box type {stringBoxType}");
      }

      return boxType;
    }
  }
}
