/*
 * Returns an uppercase name string for each WeaponType from a fixed table.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta
{
    public static class WeaponTypeExtensions
    {
        /// <summary>
        /// The table is built once, when the class is first used, so each name is the _.GetString
        /// result at that moment, converted to uppercase.
        /// </summary>
        private static readonly Dictionary<WeaponType, string> weaponNamesTypeDictionary =
            new Dictionary<WeaponType, string>()
            {
                {WeaponType.Pistol, _.GetString("Pistol").ToUpper()},
                {WeaponType.Shotgun, _.GetString("Shotgun").ToUpper()},
                {WeaponType.Smg, _.GetString("Smg").ToUpper()},
                {WeaponType.Assault, _.GetString("Assault rifle").ToUpper()},
                {WeaponType.Sniper, _.GetString("Sniper rifle").ToUpper()},
                {WeaponType.Machinegun, _.GetString("Machine Gun").ToUpper()},
            };

        /// <summary>
        /// A WeaponType that has no entry in the table throws KeyNotFoundException.
        /// </summary>
        public static string GetWeaponName(this WeaponType tokenType)
        {
            return weaponNamesTypeDictionary[tokenType];
        }
    }
}
