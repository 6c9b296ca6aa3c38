/*
 * Translates weapon token types to and from string ids, and maps each type to a display name and a
 * weapon category, using three separate static tables. Conversions to and from ids go through
 * IdsDictionary. Names and categories are read with dictionary indexers, so a type missing from
 * the table it is looked up in throws KeyNotFoundException. GetAllRootBlueprints turns every id in
 * IdsDictionary into a blueprint through BlueprintDef.GetUnAvalibleCard. A new token type needs an
 * entry in each table it will be looked up in, or that lookup fails.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
  public static class TokenTypeExtensions
  {
    /// <summary>
    /// The id-to-type table used by GetId and GetCardTypeFromString. It also fixes which blueprints
    /// GetAllRootBlueprints returns. It has no entry for TokenType.None.
    /// </summary>
    private static readonly Dictionary<string, TokenType> IdsDictionary = new Dictionary<string, TokenType>
    {
      {"100101", TokenType.PistolRevolver},
      {"100701", TokenType.SmgUZI},
      {"100601", TokenType.ShotgunsawOff},
      {"101401", TokenType.SniperRifleVSS},
      {"100401", TokenType.ShotgunbreakAction},
      {"101001", TokenType.AssaultRiflem16},
      {"101601", TokenType.MachinegunMG42},
      {"100201", TokenType.PistolPM},
      {"101301", TokenType.SniperRifleScout},
      {"101201", TokenType.AssaultRifleAK},
      {"100801", TokenType.SmgMP5},
      {"101701", TokenType.MachinegunRPK},
      {"101101", TokenType.AssaultRifleSCAR},
      {"100501", TokenType.ShotgunsemiAuto},
      {"101501", TokenType.SniperRifleAWP},
      {"100301", TokenType.PistolDE},
      {"100901", TokenType.SmgTompson},
      {"101801", TokenType.Machinegun50BMG},
      {"101901", TokenType.PistolGlock19},
      {"102001", TokenType.PistolLuger},
      {"102101", TokenType.ShotgunBoomstick},
      {"102201", TokenType.ShotgunFabarm12},
      {"102301", TokenType.SmgPP2000},
      {"102401", TokenType.SmgVector},
      {"102501", TokenType.AssaultRifleTKB408},
      {"102601", TokenType.AssaultRifleHCAR},
      {"102701", TokenType.SniperRifleVal},
      {"102801", TokenType.SniperRifleHK241},
      {"102901", TokenType.MachinegunLewis},
      {"103001", TokenType.MachinegunL86}
    };

    /// <summary>
    /// The only table with a TokenType.None entry, so a display name can be shown for an empty
    /// slot.
    /// </summary>
    private static readonly Dictionary<TokenType, string> WeaponTokenNamesDictionary = new Dictionary<TokenType, string>
    {
      {TokenType.None, "Empty slot".GetString()},
      {TokenType.PistolRevolver, "Lawson LW-29".GetString()},
      {TokenType.SmgUZI, "IDE Ez-E 9mm".GetString()},
      {TokenType.ShotgunsawOff, "CombiArms HACC-12".GetString()},
      {TokenType.SniperRifleVSS, "Mosin M1891 Mk.5".GetString()},
      {TokenType.ShotgunbreakAction,"Bloomberg 600".GetString()},
      {TokenType.AssaultRiflem16, "Arma AR15".GetString()},
      {TokenType.MachinegunMG42, "IDE M228 5.56".GetString()},
      {TokenType.PistolPM, "Taiga MP-884".GetString()},
      {TokenType.SniperRifleScout,"Messer&Krieg LSR-10".GetString()},
      {TokenType.AssaultRifleAK, "AK-420".GetString()},
      {TokenType.SmgMP5, "Messer&Krieg T-50".GetString()},
      {TokenType.MachinegunRPK,"Taiga M99".GetString()},
      {TokenType.AssaultRifleSCAR, "CombiArms SFAR-N".GetString()},
      {TokenType.ShotgunsemiAuto,"Taiga C-20 M".GetString()},
      {TokenType.SniperRifleAWP, "Neotech .308 ASR".GetString()},
      {TokenType.PistolDE, "IDE Falcon".GetString()},
      {TokenType.SmgTompson, "Lawson LW-1945".GetString()},
      {TokenType.Machinegun50BMG,"CombiArms M3".GetString()},
      {TokenType.PistolGlock19, "VX Ballistics FP-18".GetString()},
      {TokenType.PistolLuger, "Borchardt M1898".GetString()},
      {TokenType.ShotgunBoomstick,"OIW-2800-SA".GetString()},
      {TokenType.ShotgunFabarm12, "Wellington FA12-S".GetString()},
      {TokenType.SmgPP2000, "VX Ballistics PP-2007".GetString()},
      {TokenType.SmgVector,"MP7 Arrowhead".GetString()},
      {TokenType.AssaultRifleTKB408, "Taiga MCB-400".GetString()},
      {TokenType.AssaultRifleHCAR, "Neotech M4 Avalanche".GetString()},
      {TokenType.SniperRifleVal,"IDE SSR-1 9mm".GetString()},
      {TokenType.SniperRifleHK241, "Arma AHW-351".GetString()},
      {TokenType.MachinegunLewis,"Lewis M1913".GetString()},
      {TokenType.MachinegunL86, "Neotech Z82".GetString()}
    };

    /// <summary>
    /// No entry for TokenType.None, so GetWeaponType throws for an empty slot.
    /// </summary>
    private static readonly Dictionary<TokenType, WeaponType> WeaponTypeDictionary = new Dictionary<TokenType, WeaponType>
    {
      {TokenType.PistolRevolver, WeaponType.Pistol},
      {TokenType.PistolPM, WeaponType.Pistol},
      {TokenType.PistolDE, WeaponType.Pistol},
      {TokenType.ShotgunbreakAction, WeaponType.Shotgun},
      {TokenType.ShotgunsemiAuto, WeaponType.Shotgun},
      {TokenType.ShotgunsawOff, WeaponType.Shotgun},
      {TokenType.SmgUZI, WeaponType.Smg},
      {TokenType.SmgMP5, WeaponType.Smg},
      {TokenType.SmgTompson, WeaponType.Smg},
      {TokenType.AssaultRiflem16, WeaponType.Assault},
      {TokenType.AssaultRifleSCAR, WeaponType.Assault},
      {TokenType.AssaultRifleAK, WeaponType.Assault},
      {TokenType.SniperRifleScout, WeaponType.Sniper},
      {TokenType.SniperRifleVSS, WeaponType.Sniper},
      {TokenType.SniperRifleAWP, WeaponType.Sniper},
      {TokenType.MachinegunMG42, WeaponType.Machinegun},
      {TokenType.MachinegunRPK, WeaponType.Machinegun},
      {TokenType.Machinegun50BMG, WeaponType.Machinegun},
      {TokenType.PistolGlock19, WeaponType.Pistol},
      {TokenType.PistolLuger, WeaponType.Pistol},
      {TokenType.ShotgunBoomstick, WeaponType.Shotgun},
      {TokenType.ShotgunFabarm12, WeaponType.Shotgun},
      {TokenType.SmgPP2000, WeaponType.Smg},
      {TokenType.SmgVector, WeaponType.Smg},
      {TokenType.AssaultRifleTKB408, WeaponType.Assault},
      {TokenType.AssaultRifleHCAR, WeaponType.Assault},
      {TokenType.SniperRifleVal, WeaponType.Sniper},
      {TokenType.SniperRifleHK241, WeaponType.Sniper},
      {TokenType.MachinegunLewis, WeaponType.Machinegun},
      {TokenType.MachinegunL86, WeaponType.Machinegun}
    };

    public static string GetId (this TokenType tokenType)
    {
      // A reverse linear scan. First throws InvalidOperationException for a type with no id, such
      // as TokenType.None.
      return IdsDictionary.First(x => x.Value == tokenType).Key;
    }

    public static TokenType GetCardTypeFromString(this string stringCardType)
    {
      // A null id makes TryGetValue throw ArgumentNullException. An unknown id is only logged, and
      // result holds default(TokenType) from the failed lookup.
      if (!IdsDictionary.TryGetValue(stringCardType, out TokenType result))
      {
        WxLogger.Err($"do not have a token ID '{stringCardType}'");
      }
      return result;
    }

    public static string GetLocalizationName(this TokenType tokenType)
    {
      // The indexer throws KeyNotFoundException for any type not listed in
      // WeaponTokenNamesDictionary.
      return WeaponTokenNamesDictionary[tokenType];
    }

    public static WeaponType GetWeaponType(this TokenType tokenType)
    {
      // The indexer throws KeyNotFoundException for any type not listed in WeaponTypeDictionary,
      // including None.
      return WeaponTypeDictionary[tokenType];
    }

    public static BlueprintDef[] GetAllRootBlueprints()
    {
      // Builds one blueprint per id in IdsDictionary, following the dictionary's enumeration
      // order, which the Dictionary type does not promise to keep.
      return IdsDictionary.Select(x => BlueprintDef.GetUnAvalibleCard(x.Key)).ToArray();
    }
  }
}
