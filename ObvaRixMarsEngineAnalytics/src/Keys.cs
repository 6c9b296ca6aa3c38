/*
 * Names the integer counter keys stored per player in Tracker. AsString turns a key back into its
 * constant name through reflection, for readable output.
 */
using System.Linq;

namespace ObvaRix.Mars.Engine.Analytics
{
    public static class Keys
    {
        public const int Damage = 1;
        public const int Take = 2;
        public const int Assemble = 3;
        public const int Distance = 4;
        public const int Position = 5;
        public const int Resource1 = 6;
        public const int Resource2 = 7;
        public const int Kill = 8;
        public const int Hit = 9;

        public const int AssembleWeapon = 33;
        public const int AssembleConsumable = 34;

        /// <summary>
        /// AsString(4) returns "Distance". An unknown key returns an empty string.
        /// </summary>
        public static string AsString(int key)
        {
            var fields = typeof(Keys).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            // IsLiteral without IsInitOnly selects const fields only. The cast assumes that every
            // const here is an int, because another type would fail to unbox.
            var literalField = fields.FirstOrDefault(p => p.IsLiteral && !p.IsInitOnly && key == (int) p.GetValue(null));

            return null != literalField ? literalField.Name : string.Empty;
        }
    }
}
