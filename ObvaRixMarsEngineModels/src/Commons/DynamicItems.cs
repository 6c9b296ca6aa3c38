/*
 * Builds loose world items that exist only at runtime rather than in the item database, and
 * recognizes them by an id prefix. Each factory gives its item an id of DynamicPrefix followed by
 * the result of Randoms.RandomStringSimple(IdLength), a clip size of 0, and an orientation at the
 * given position with zero rotation. Each also sets a DynamicItemDef that pairs a Kind and Subkind
 * with one amount field. IsDynamic is what lets Item.IsAutomatic settle these items without a
 * database lookup.
 */
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.Commons
{
    public static class DynamicItems
    {
        // Length of internal dynamic item ID
        const int IdLength = 8;
        
        // Internal ID prefix
        const string DynamicPrefix = "__wx_dynamic:";
        
        /// <summary>
        /// Null or empty ids return false before StartsWith is reached; any other id is dynamic
        /// exactly when it begins with DynamicPrefix, so every id made by the factories here
        /// matches.
        /// </summary>
        public static bool IsDynamic(string itemId)
        {
            return !string.IsNullOrEmpty(itemId) && itemId.StartsWith(DynamicPrefix);
        }

        public static WorldItem Resource1(int amount, Position position)
        {
            // The prefix is what IsDynamic later checks; only the random suffix differs between
            // items made here.
            string id = DynamicPrefix + Randoms.RandomStringSimple(IdLength);
            var orientation = new Orientation(position, Rotation.Zero, Orientation.Types.None);
            // The amount lives only in the DynamicDef field matching the Subkind: Resource1(50, p)
            // sets Resource1 = 50 and leaves the other amount fields unset.
            return new WorldItem(id, 0, orientation)
            {
                DynamicDef = new DynamicItemDef
                {
                    Kind = "resources",
                    Subkind = "resource1",
                    Resource1 = amount
                }
            };
        }
        
        public static WorldItem Resource2(int amount, Position position)
        {
            string id = DynamicPrefix + Randoms.RandomStringSimple(IdLength);
            Orientation orientation = new Orientation(position, Rotation.Zero, Orientation.Types.None);
            return new WorldItem(id, 0, orientation)
            {
                DynamicDef = new DynamicItemDef
                {
                    Kind = "resources",
                    Subkind = "resource2",
                    Resource2 = amount
                }
            };
        }
        
        public static WorldItem Armor(int amount, Position position)
        {
            string id = DynamicPrefix + Randoms.RandomStringSimple(IdLength);
            var orientation = new Orientation(position, Rotation.Zero, Orientation.Types.None);
            return new WorldItem(id, 0, orientation)
            {
                DynamicDef = new DynamicItemDef
                {
                    Kind = "equipable",
                    Subkind = "armor",
                    Armor = amount
                }
            };
        }
        
        public static WorldItem Health(int amount, Position position)
        {
            string id = DynamicPrefix + Randoms.RandomStringSimple(IdLength);
            var orientation = new Orientation(position, Rotation.Zero, Orientation.Types.None);
            return new WorldItem(id, 0, orientation)
            {
                DynamicDef = new DynamicItemDef
                {
                    Kind = "consumable",
                    Subkind = "health",
                    Health = amount
                }
            };
        }
    }
}
