/*
 * Weapon categories as single bits with All as their union (63), plus a token rarity scale from 0
 * to 5.
 */
using System;

namespace ObvaRix.Mars.Models.Meta
{
    [Flags]
    public enum WeaponType
    {
        /// <summary>
        /// No member is 0, so default(WeaponType) matches no named category.
        /// </summary>
        Pistol = 1 << 0,
        Shotgun = 1 << 1,
        Smg = 1 << 2,
        Assault = 1 << 3,
        Sniper = 1 << 4,
        Machinegun = 1 << 5,
        All = Pistol | Shotgun | Smg | Assault | Sniper | Machinegun,
    }

    public enum RarityToken
    {
        Medkit = 0,
        Frame = 1, //для медкита, не описан в конфиге
        Common = 2,
        Uncommon = 3,
        Rare = 4,
        Legendary = 5,
    }
}
