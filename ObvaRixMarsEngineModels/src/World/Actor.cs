/*
 * Models an actor's runtime state in the world, sent as JSON or protobuf, and builds that state
 * from a participant's hive record. Actor holds health, armor, resources, inventory, equipped doll
 * slots and the active weapon. DollItem pairs a slot type from ActorDefines with an optional Item.
 * Inflate combines the hive record with the default actor definition from settings, and
 * ParseIdentity recovers the identity byte from an object name built with NamePrefix.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Models.World
{
    [ProtoContract]
    public class Actor : IJsonSerializable,
        ICompactSerializable
    {
        [UsedImplicitlyAttribute]
        public Actor()
        {
        }

        [JsonProperty("identity")]
        [ProtoMember(1)]
        public byte Identity { get; set; }

        [JsonProperty("orientation")]
        [ProtoMember(2)]
        public Orientation Orientation { get; set; }

        [JsonProperty("health")]
        [ProtoMember(3)]
        public int Health { get; set; }

        [JsonProperty("armor")]
        [ProtoMember(4)]
        public int Armor { get; set; }

        [JsonProperty("max_armor")]
        [ProtoMember(5)]
        public int MaxArmor { get; set; }

        /// <summary>
        /// Nullable in the model, though Inflate always sets this list, Doll and ThrowableBuffer to
        /// empty lists.
        /// </summary>
        [JsonProperty("inventory")]
        [ProtoMember(6)]
        [CanBeNull]
        public List<Item> Inventory { get; set; }

        [JsonProperty("resource_1")]
        [ProtoMember(7)]
        public int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        [ProtoMember(8)]
        public int Resource2 { get; set; }

        [JsonProperty("doll")]
        [ProtoMember(9)]
        [CanBeNull]
        public List<DollItem> Doll { get; set; }
        
        [JsonProperty("active_weapon")]
        [ProtoMember(10)]
        [CanBeNull]
        public Item ActiveWeapon { get; set; }
        
        [JsonProperty("throwable_buffer")]
        [ProtoMember(11)]
        [CanBeNull]
        public List<Item> ThrowableBuffer { get; set; }
    }

    [ProtoContract]
    public class DollItem
    {
        /// <summary>
        /// Holds one of the Doll constants from ActorDefines.
        /// </summary>
        [JsonProperty("doll_type")]
        [ProtoMember(1)]
        public byte DollType { get; set; }

        [JsonProperty("item")]
        [ProtoMember(2)]
        [CanBeNull]
        public Item Item { get; set; }
    }

    public static class ActorDefines
    {
        // Prefix of every Actor name
        public const string NamePrefix = "wx:actor:";

        // Doll item types
        public const byte DollNone = 0;
        public const byte DollWeapon = 1;
        public const byte DollWeapon2 = 8;
        public const byte DollBody = 2;
        public const byte DollHead = 3;
        public const byte DollLegs = 4;
        public const byte DollThrowable = 5;
        public const byte DollConsumable = 6;
        public const byte DollTrap = 7;

        public static Actor Inflate(HiveActor hiveActor, SettingsDef settings)
        {
            // Only health can be overridden by the hive record; armor and max armor always come
            // from this definition.
            var actorDef = settings.DefaultActorDef;

            var health = actorDef.Health;
            // A hive health of 0 is read as unset and falls back to the default; any other value,
            // negative ones included, is taken as is.
            if (hiveActor.Health != 0)
            {
                health = hiveActor.Health;
            }

            return new Actor
            {
                Identity = hiveActor.Identity,
                Orientation = hiveActor.Point.AsOrientation(),
                Health = health,
                Armor = actorDef.Armor,
                MaxArmor = actorDef.MaxArmor,
                Inventory = new List<Item>(),
                Doll = new List<DollItem>(),
                ThrowableBuffer = new List<Item>()
            };
        }

        public static byte ParseIdentity(string objectName)
        {
            // Replace removes every occurrence of the prefix, not just a leading one; for
            // wx:actor:12 the remaining text is 12.
            var idString = objectName.Replace(NamePrefix, string.Empty);
            // byte.Parse throws FormatException for non-numeric text and OverflowException for
            // values above 255.
            var identity = byte.Parse(idString);
            return identity;
        }
    }
}
