/*
 * Maps string ids to display names through three static lookup tables: item root ids, type ids and
 * frame-type ids. Each table's values come from _.GetString calls that run once, when the class is
 * first initialized. The three public methods share one pattern: a null id yields an empty string,
 * and any other id is looked up directly, so an id with no entry throws KeyNotFoundException.
 */
using ObvaRix.Mars.Util;
using System.Collections.Generic;

namespace ObvaRix.Mars.Storage.Items
{
    public static class ItemsNamesStorage
    {
        /// <summary>
        /// Keys are root ids: four-digit ids for medkit, grenade, trap and the six frames, and
        /// six-digit ids for weapons. For example, "1104" maps to the "Shotgun Frame" entry.
        /// </summary>
        private static readonly Dictionary<string, string> ItemsNames =
            new Dictionary<string, string>
            {
                // Medkits
                { "2000", _.GetString("Medkit") },
                // Grenades
                { "3000", _.GetString("Grenade") },
                // Traps
                { "4000", _.GetString("Trap") },
                // Frames
                { "1101", _.GetString("Pistol Frame") },
                { "1104", _.GetString("Shotgun Frame") },
                { "1106", _.GetString("SMG Frame") },
                { "1102", _.GetString("Assault Frame") },
                { "1103", _.GetString("Sniper Frame") },
                { "1105", _.GetString("Machine Gun Frame") },
                // Weapons
                { "100101", _.GetString("Lawson LW-29") },
                { "100701", _.GetString("IDE Ez-E 9mm") },
                { "100601", _.GetString("CombiArms HACC-12") },
                { "101401", _.GetString("Mosin M1891 Mk.5") },
                { "100401", _.GetString("Bloomberg 600") },
                { "101001", _.GetString("Arma AR15") },
                { "101601", _.GetString("IDE M228 5.56") },
                { "100201", _.GetString("Taiga MP-884") },
                { "101301", _.GetString("Messer&Krieg LSR-10") },
                { "101201", _.GetString("AK-420") },
                { "100801", _.GetString("Messer&Krieg T-50") },
                { "101701", _.GetString("Taiga M99") },
                { "101101", _.GetString("CombiArms SFAR-N") },
                { "100501", _.GetString("Taiga C-20 M") },
                { "101501", _.GetString("Neotech .308 ASR") },
                { "100301", _.GetString("IDE Falcon") },
                { "100901", _.GetString("Lawson LW-1945") },
                { "101801", _.GetString("CombiArms M3") },
                { "101901", _.GetString("VX Ballistics FP-18") },
                { "102001", _.GetString("Borchardt M1898") },
                { "102101", _.GetString("OIW-2800-SA") },
                { "102201", _.GetString("Wellington FA12-S") },
                { "102301", _.GetString("VX Ballistics PP-2007") },
                { "102401", _.GetString("MP7 Arrowhead") },
                { "102501", _.GetString("Taiga MCB-400") },
                { "102601", _.GetString("Neotech M4 Avalanche") },
                { "102701", _.GetString("IDE SSR-1.9mm") },
                { "102801", _.GetString("Arma AHW-351") },
                { "102901", _.GetString("Lewis M1913") },
                { "103001", _.GetString("Neotech Z82") }
            };

        /// <summary>
        /// Keys are lowercase type strings such as "asm" or "sniper-rifle", not numeric ids. The
        /// medkit, grenade and trap types map to the Consumable, Throwable and Trap groups.
        /// </summary>
        private static readonly Dictionary<string, string> TypesNames =
            new Dictionary<string, string>
            {
                { "pistol", _.GetString("Pistol") },
                { "shotgun", _.GetString("Shotgun") },
                { "smg", _.GetString("SMG") },
                { "asm", _.GetString("Assault") },
                { "sniper-rifle", _.GetString("Sniper") },
                { "machine-gun", _.GetString("Machine Gun") },
                { "medkit", _.GetString("Consumable") },
                { "grenade", _.GetString("Throwable") },
                { "trap", _.GetString("Trap") }
            };

        /// <summary>
        /// Keyed by frame or item root id rather than type string. The frame ids, "3000" and "4000"
        /// match keys in ItemsNames, but the Consumable entry uses "-1", so
        /// GetTypeNameFrame("2000") throws even though GetItemName("2000") succeeds.
        /// </summary>
        private static readonly Dictionary<string, string> FrameTypesNames =
            new Dictionary<string, string>
            {
                { "1101", _.GetString("Pistol") },
                { "1104", _.GetString("Shotgun") },
                { "1106", _.GetString("SMG") },
                { "1102", _.GetString("Assault") },
                { "1103", _.GetString("Sniper") },
                { "1105", _.GetString("Machine Gun") },
                { "-1", _.GetString("Consumable") },
                { "3000", _.GetString("Throwable") },
                { "4000", _.GetString("Trap") }
            };

        /// <summary>
        /// Extension method, so it can be called as id.GetItemName().
        /// </summary>
        public static string GetItemName(this string rootId)
        {
            if (rootId == null)
            {
                return string.Empty;
            }
            // The indexer throws KeyNotFoundException for an unknown id, such as a weapon id not
            // listed above, instead of returning a default.
            return ItemsNames[rootId];
        }

        /// <summary>
        /// Takes type strings like "machine-gun", not numeric ids. For example, "smg" returns the
        /// SMG entry.
        /// </summary>
        public static string GetTypeName(string typeId)
        {
            if (typeId == null)
            {
                return string.Empty;
            }
            // An unlisted type string throws KeyNotFoundException.
            return TypesNames[typeId];
        }

        /// <summary>
        /// Takes a root id and returns its type group name. For example, "1103" returns the Sniper
        /// entry.
        /// </summary>
        public static string GetTypeNameFrame(string typeId)
        {
            if (typeId == null)
            {
                return string.Empty;
            }
            // An id missing from FrameTypesNames throws KeyNotFoundException.
            return FrameTypesNames[typeId];
        }
    }
}
