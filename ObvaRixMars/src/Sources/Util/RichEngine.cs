using ObvaRix.Mars.Engine.Models;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace ObvaRix.Mars.Sources.Util
{
    public static class RichEngine
    {
        #region Online Checks

        /// <summary>
        /// Checks if two different identities are allies in a coop hive.
        /// </summary>
        /// <param name="hive">Hive</param>
        /// <param name="identity1">First identity</param>
        /// <param name="identity2">Second identity</param>
        /// <returns>True if the hive is coop and both different identities have same teams.</returns>
        public static bool Allies(this Hive hive, byte identity1, byte identity2)
        {
            var a1 = hive.Actors.FirstOrDefault(a => a.Identity == identity1);
            var a2 = hive.Actors.FirstOrDefault(a => a.Identity == identity2);
            // Both actors must exist and differ, so asking about an identity paired with itself
            // always gives false; outside coop the result is false even for matching teams.
            return hive.IsCoop() && a1 != null && a2 != null && a1.Team == a2.Team && identity1 != identity2;
        }

        #endregion
    }
}
