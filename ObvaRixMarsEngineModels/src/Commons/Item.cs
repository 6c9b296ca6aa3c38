/*
 * Defines the item record that is exchanged as JSON or protobuf, a positioned subtype for items
 * lying in the world, and helpers that classify items by their database definition. Item carries
 * only an id, a count and an optional dynamic definition; WorldItem adds an Orientation, and
 * AsItem and AsWorldItem convert between the two by copying fields. The classification helpers
 * look the item up through Db.FindItemDef and compare the definition's Kind and Subkind strings.
 * An item with no definition is therefore never an empty weapon or stackable, and is automatic
 * only when its id is dynamic.
 */
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using JetBrains.Annotations;

// ReSharper disable InconsistentNaming

namespace ObvaRix.Mars.Engine.Models.Commons
{
    /// <summary>
    /// Inventory item data
    /// </summary>
    [ProtoContract]
    [ProtoInclude(8, typeof(WorldItem))]
    public class Item : IJsonSerializable, ICompactSerializable
    {
        /// <summary>
        /// The public parameterless constructor lets serializers and AsItem create instances.
        /// </summary>
        [UsedImplicitly]
        public Item()
        {
        }

        [JsonProperty("id")]
        [ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        /// Weapon bullets in magazine slot, weapon exclusive
        /// Stack size, non-weapon item exclusive
        /// </summary>
        [JsonProperty("current_clip_size")]
        [ProtoMember(2)]
        public int CurrentClipSize { get; set; }

        [JsonProperty("dynamic_def")]
        [CanBeNull]
        [ProtoMember(4)]
        public DynamicItemDef DynamicDef { get; set; }
        
    }

    /// <summary>
    /// Orientation takes protobuf tag 3, which Item leaves free, and a WorldItem payload is found
    /// through the ProtoInclude tag 8 on Item; changing any of these numbers breaks reading bytes
    /// written before.
    /// </summary>
    [ProtoContract]
    public class WorldItem : Item
    {
        [UsedImplicitlyAttribute]
        private WorldItem()
        {
        }

        public WorldItem(string id, int clipSize, Orientation orientation)
        {
            Id = id;
            CurrentClipSize = clipSize;
            Orientation = orientation;
        }

        /// <summary>
        /// Builds a world item from a hive placement, taking the placement's id and point and the
        /// definition's StartClip as the starting clip.
        /// </summary>
        public WorldItem(HiveItem hiveItem, ItemDef itemDef) : this(hiveItem.Id, itemDef.StartClip, hiveItem.Point.AsOrientation())
        {
        }

        [JsonProperty("orientation")]
        [ProtoMember(3)]
        public Orientation Orientation { get; set; }
    }

    public static class ItemExtentions
    {
        public static string ObjectName(this Item item)
        {
            return $"wx:item:{item.Id}";
        }

        /// <summary>
        /// True only when a definition exists, its Kind is weapon, its Subkind is not melee and the
        /// clip is 0; an empty melee weapon or an item with no definition returns false.
        /// </summary>
        public static bool IsEmptyWeapon(this Item item, World.Hive.Db db)
        {
            // Check against ItemDef
            var itemDef = db.FindItemDef(item);
            var isWeapon = itemDef != null && "weapon" == itemDef.Kind;
            var isZeroClip = item.CurrentClipSize == 0;
            var isNotMelee = itemDef != null && "melee" != itemDef.Subkind;
            return isWeapon && isZeroClip && isNotMelee;
        }

        public static bool IsAutomatic(this Item item, World.Hive.Db db)
        {
            // Dynamic items are settled by their id prefix alone, before any database lookup.
            if (DynamicItems.IsDynamic(item.Id))
            {
                return true;    
            }

            var itemDef = db.FindItemDef(item);
            var isEquipable = itemDef != null && itemDef.Kind == "equipable";
            var isResources = itemDef != null && itemDef.Kind == "resources";
            var isAmmo = itemDef != null && itemDef.Kind == "ammo";

            return isEquipable || isResources || isAmmo;
        }

        /// <summary>
        /// Consumable, throwable and trap kinds stack; any other kind, or a missing definition,
        /// returns false.
        /// </summary>
        public static bool Stackable(this Item item, World.Hive.Db db)
        {
            var itemDef = db.FindItemDef(item);
            var isConsumable = itemDef != null && itemDef.Kind == "consumable";
            var isThrowable = itemDef != null && itemDef.Kind == "throwable";
            var isTrap = itemDef != null && itemDef.Kind == "trap";

            return isConsumable || isThrowable || isTrap;
        }

        /// <summary>
        /// The orientation is dropped; the other three fields are copied over.
        /// </summary>
        public static Item AsItem(this WorldItem worldItem)
        {
            return new Item
            {
                Id = worldItem.Id,
                DynamicDef = worldItem.DynamicDef,
                CurrentClipSize = worldItem.CurrentClipSize
            };
        }

        public static WorldItem AsWorldItem(this Item item)
        {
            // The position and rotation are reset to Orientation.Zero, and this constructor does
            // not set DynamicDef, so the result has none.
            return new WorldItem(item.Id, item.CurrentClipSize, Orientation.Zero);
        }
    }
}
