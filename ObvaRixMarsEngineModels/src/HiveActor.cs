/*
 * Describes a participant as delivered in JSON, and the 2D point type used to place actors, items
 * and stages. UnitPoint is turned into an engine Orientation when world objects are built.
 * HiveActor supplies the identity, team, cosmetics, progression values and starting health that
 * ActorDefines.Inflate and the Hive extensions read.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models
{
    public class UnitPoint : IJsonSerializable
    {
        public UnitPoint(float unitX, float unitY)
        {
            UnitX = unitX;
            UnitY = unitY;
        }

        /// <summary>
        /// This private parameterless constructor is used by the JSON settings, which allow
        /// non-public default constructors.
        /// </summary>
        UnitPoint()
        {
        }

        [JsonProperty("unit_x")] public float UnitX { get; private set; }
        [JsonProperty("unit_y")] public float UnitY { get; private set; }

        public Orientation AsOrientation()
        {
            // The 2D point maps onto the ground plane: UnitX becomes X, UnitY becomes Z and the
            // height is 0, so (3, 5) becomes position (3, 0, 5).
            return new Orientation(new Position(UnitX, 0, UnitY), new Rotation(0, 0, 0, 0), Orientation.Types.None);
        }
    }

    public class HiveActor : IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private HiveActor()
        {
        }
        
        [JsonProperty("id")] public string Id { get; private set; }
        /// <summary>
        /// Matches the world Actor.Identity, and is the key that the Hive extensions and
        /// ToActorsString use to look actors up.
        /// </summary>
        [JsonProperty("identity")] public byte Identity { get; private set; }
        [JsonProperty("point")] public UnitPoint Point { get; private set; }
        [JsonProperty("isBot")] public bool Bot { get; private set; }
        /// <summary>
        /// Several JSON names differ from the property names, such as nickname, xp, cards,
        /// equipments and ratingPoints; the JSON names are the ones the data must use.
        /// </summary>
        [JsonProperty("nickname")] public string DisplayName { get; private set; }
        [JsonProperty("bodySkin")] public string BodySkin { get; private set; }
        [JsonProperty("headSkin")] public string HeadSkin { get; private set; }
        [JsonProperty("legsSkin")] public string LegsSkin { get; private set; }
        [JsonProperty("spraySkin")] public string SpraySkin { get; private set; }

        /// <summary>
        /// Unlike the other fields, these two have public setters, so code outside can change them
        /// after loading.
        /// </summary>
        [JsonProperty("backpackSkin")] public string BackpackSkin { get; set;  }
        [JsonProperty("suitSkin")] public string SuitSkin { get; set; }
        
        [JsonProperty("xp")] public int Exp { get; private set; }
        [JsonProperty("points")] public int Points { get; private set; }
        [JsonProperty("soft")] public int Soft { get; private set; }
        [JsonProperty("hard")] public int Hard { get; private set; }
        [JsonProperty("ratingPoints")] public int Rating { get; private set; }
        [JsonProperty("powerLevel")] public int PowerLevel { get; private set; }
        [JsonProperty("power")] public int Power { get; private set; }
        [JsonProperty("level")] public int Level { get; private set; }
        /// <summary>
        /// A value of zero means no override, and Inflate then uses the default actor health from
        /// settings.
        /// </summary>
        [JsonProperty("health")] public int Health { get; private set; }
        [JsonProperty("cards")] public List<CollectionItem> CollectionItems { get; private set; }
        [JsonProperty("equipments")] public List<Consumable> Consumables { get; private set; }
        [JsonProperty("settings")] public LocalSettings LocalSettings { get; private set; }
        [JsonProperty("countryCode")] public string CountryCode { get; private set; }
        [CanBeNull]
        [JsonProperty("team")] public string Team { get; private set; }
        [CanBeNull]
        [JsonProperty("color")] public string Color { get; private set; }
    }
}
