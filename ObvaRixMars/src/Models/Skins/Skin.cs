/*
 * Skin describes one catalogue entry read from JSON, and checks its purchase and apply rules
 * against the skin list in MetaManager. ActorSkin turns the raw skin strings of an actor or a
 * player into object, material and texture names. All parsing goes through one regular expression,
 * and each parse helper takes different groups from it. The static factory and lookup methods
 * catch any exception raised during parsing and return null instead of a partial result.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Skins
{
    /// <summary>
    /// Json.NET fills the properties with private setters, including the private RawCurrency and
    /// AvailableFlag, through their JsonProperty attributes. The public Currency and Available
    /// views are derived from them on every read.
    /// </summary>
    public class Skin : IJsonSerializable
    {
        public const string Empty = "Empty";

        public const string HeadType = "head";
        public const string BodyType = "body";
        public const string LegsType = "legs";
        public const string SprayType = "spray";
        public const string BackpackType = "backpack";
        public const string SuitType = "suit";

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("name")]
        public string RawName { get; private set; }

        [JsonProperty("type")]
        public string RawType { get; set; }

        [JsonProperty("cost")]
        public int? Price { get; private set; }

        [JsonIgnore]
        public Currency Currency => RawCurrency.GetCurrencyFromString();

        [JsonProperty("version")]
        public int Version { get; private set; }

        /// <summary>
        /// A missing "available" field leaves AvailableFlag null, which counts as available; only
        /// an explicit false makes this false.
        /// </summary>
        [JsonIgnore] public bool Available => AvailableFlag ?? true;

        [JsonProperty("currency")]
        private string RawCurrency { get; set; }

        [JsonProperty("available")]
        private bool? AvailableFlag { get; set; }
        
        /// <summary>
        /// True only when the skin has a price and no entry in MetaManager.Instance.MetaData.Skins
        /// has the same RawName. The list is scanned on every read.
        /// </summary>
        [JsonIgnore]
        public bool IsPurchasable => Price.HasValue && !MetaManager.Instance.MetaData.Skins
            .Any(x => RawName.Equals(x.RawName));

        /// <summary>
        /// A skin with no price can always be applied. A priced skin can be applied only once its
        /// RawName appears in that same list.
        /// </summary>
        [JsonIgnore]
        public bool CanApply => !Price.HasValue || MetaManager.Instance.MetaData.Skins
            .Any(x => RawName.Equals(x.RawName));
    }

    public class ActorSkin
    {
        public const string DefaultSpray = "Spray-Spray1";
        public const string DefaultBackpack = "Backpack-BackpackDefault:Backpack1";

        /// <summary>
        /// Group 1 holds the letters before '-', group 2 the token after it and group 3 the token
        /// after an optional ':'. Group 4 follows an optional '$' and group 5 another optional ':',
        /// and both may be empty. When there is no ':', backtracking decides the split, so
        /// "Spray-Spray1" gives group 2 "Spray" and group 3 "1".
        /// "Backpack-BackpackDefault:Backpack1" gives "BackpackDefault" and "Backpack1". The
        /// pattern is unanchored, so the first matching substring is used.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex TypeRegex =
            new System.Text.RegularExpressions.Regex(
                @"([A-Za-z]+)\-([A-Za-z0-9]+)\:?([A-Za-z0-9]+)\$?([A-Za-z0-9]*)\:?([A-Za-z0-9]*)?");

        private Tuple<string, string, string, string> headType;

        private Tuple<string, string> bodyType;

        private Tuple<string, string> legsType;

        private Tuple<string, string> backpackType;

        private string spraysType;

        private Tuple<string, bool> suitsType;

        private ActorSkin()
        {
        }

        /// <summary>
        /// Stores each raw string with its parsed form. If any parser throws, the whole skin is
        /// dropped and null is returned; this happens for a suit flag other than true or false, and
        /// for a null head string reaching Regex.Match.
        /// </summary>
        [CanBeNull]
        public static ActorSkin From(HiveActor actor)
        {
            try
            {
                return new ActorSkin
                {
                    Head = actor.HeadSkin,
                    Body = actor.BodySkin,
                    Legs = actor.LegsSkin,
                    Spray = actor.SpraySkin,
                    Backpack = actor.BackpackSkin,
                    Suit = actor.SuitSkin,

                    headType = ParseHeadType(actor.HeadSkin),
                    bodyType = ParseTuple2Type(actor.BodySkin),
                    legsType = ParseTuple2Type(actor.LegsSkin),
                    spraysType = ParseSprayType(actor.SpraySkin),
                    backpackType = ParseTuple2Type(actor.BackpackSkin),
                    suitsType = ParseSuitType(actor.SuitSkin)
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same mapping as the HiveActor overload, but from a player's MetaData.
        /// </summary>
        [CanBeNull]
        public static ActorSkin From(MetaData meta)
        {
            try
            {
                return new ActorSkin
                {
                    Head = meta.Head,
                    Body = meta.Body,
                    Legs = meta.Legs,
                    Spray = meta.Spray,
                    Backpack = meta.Backpack,
                    Suit = meta.Suit,

                    headType = ParseHeadType(meta.Head),
                    bodyType = ParseTuple2Type(meta.Body),
                    legsType = ParseTuple2Type(meta.Legs),
                    spraysType = ParseSprayType(meta.Spray),
                    backpackType = ParseTuple2Type(meta.Backpack),
                    suitsType = ParseSuitType(meta.Suit)
                };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses every type with the head layout. For "head" it returns group 3, plus group 5 when
        /// present, so "Head-Helmet:Red$Visor:Blue" gives {"Red", "Blue"}. Any other type returns
        /// only group 3, so "Body-Shirt:Blue" gives {"Blue"}. A string the pattern rejects yields
        /// {null}, and a null rawValue yields null through the catch.
        /// </summary>
        [CanBeNull]
        public static string[] AsMaterials(string type, string rawValue)
        {
            try
            {
                if ("head" == type)
                {
                    return ParseHeadType(rawValue)?.Item4 != null ? 
                        new[] {ParseHeadType(rawValue)?.Item2, ParseHeadType(rawValue)?.Item4} :
                        new[] {ParseHeadType(rawValue)?.Item2};
                }

                return new[] {ParseHeadType(rawValue)?.Item2};
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// For "head" it joins group 2 with group 4, so "Head-Helmet:Red$Visor:Blue" gives
        /// "HelmetVisor" and "Head-Helmet:Red" gives "Helmet". Spray gives the joined token, and
        /// backpack and suit give group 2. Body, legs and unknown types give group 3.
        /// </summary>
        public static string AsSprite(string type, string rawValue)
        {
            try
            {
                if ("head" == type)
                {
                    return ParseHeadType(rawValue)?.Item3 != null 
                        ? ParseHeadType(rawValue)?.Item1 + ParseHeadType(rawValue)?.Item3
                        : ParseHeadType(rawValue)?.Item1;
                }

                if ("spray" == type)
                {
                    return ParseSprayType(rawValue);
                }

                if ("backpack" == type)
                {
                    return ParseTuple2Type(rawValue)?.Item1;
                }

                if ("suit" == type)
                {
                    return ParseSuitType(rawValue)?.Item1;
                }

                return ParseTuple2Type(rawValue)?.Item2;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Head { get; private set; }
        public string HeadObject => headType.Item1;
        public string HeadMaterial => headType.Item2;
        public string HeadSubObject => headType.Item3;
        public string HeadSubMaterial => headType.Item4;

        public string Body { get; private set; }
        public string BodyObject => bodyType.Item1;
        public string BodyMaterial => bodyType.Item2;

        public string Legs { get; private set; }
        public string LegsObject => legsType.Item1;
        public string LegsMaterial => legsType.Item2;

        public string Spray { get; private set; }
        public string SprayTexture => spraysType;

        public string Backpack { get; private set; }
        public string BackpackObject => backpackType?.Item1;
        public string BackpackMaterial => backpackType?.Item2;

        [CanBeNull]
        public string Suit { get; private set; }
        public string SuitObject => suitsType?.Item1;
        public bool SuitHeadEnabled => suitsType.Item2;

        /// <summary>
        /// Returns groups 2 to 5, with 4 and 5 passed through ParseGroupValue, so
        /// "Head-Helmet:Red$Visor:Blue" gives ("Helmet", "Red", "Visor", "Blue"). There is no null
        /// guard, so a null string throws inside Regex.Match and lands in the callers' catch
        /// blocks.
        /// </summary>
        [CanBeNull]
        private static Tuple<string, string, string, string> ParseHeadType(string rawType)
        {
            var match = TypeRegex.Match(rawType);
            if (match.Success)
            {
                var regGroups = match.Groups;
                var headObject = ParseGroupValue(regGroups[4].Value);
                var headMaterial = ParseGroupValue(regGroups[5].Value);
                return new Tuple<string, string, string, string>(regGroups[2].Value, regGroups[3].Value, 
                    headObject, headMaterial);
            }

            return null;
        }

        /// <summary>
        /// Returns groups 2 and 3 through ParseGroupValue, so "Backpack-BackpackDefault:Backpack1"
        /// gives ("BackpackDefault", "Backpack1"). A null or non-matching input gives null without
        /// throwing.
        /// </summary>
        [CanBeNull]
        private static Tuple<string, string> ParseTuple2Type(string rawType)
        {
            if (null == rawType)
            {
                return null;
            }

            var match = TypeRegex.Match(rawType);
            if (match.Success)
            {
                var regGroups = match.Groups;
                var firstMaterial = ParseGroupValue(regGroups[2].Value);
                var secondMaterial = ParseGroupValue(regGroups[3].Value);
                return new Tuple<string, string>(firstMaterial, secondMaterial);
            }

            return null;
        }

        /// <summary>
        /// Concatenating groups 2 and 3 undoes the arbitrary split of a token that has no ':', so
        /// "Spray-Spray1" gives "Spray1" again.
        /// </summary>
        [CanBeNull]
        private static string ParseSprayType(string rawType)
        {
            if (null == rawType)
            {
                return null;
            }

            var match = TypeRegex.Match(rawType);
            if (match.Success)
            {
                var regGroups = match.Groups;
                return ParseGroupValue(regGroups[2].Value + regGroups[3].Value);
            }

            return null;
        }

        /// <summary>
        /// Group 3 goes through bool.Parse, which ignores case, so "Suit-Astro:true" gives
        /// ("Astro", true), while any other word throws FormatException.
        /// </summary>
        [CanBeNull]
        private static Tuple<string, bool> ParseSuitType(string rawType)
        {
            if (null == rawType)
            {
                return null;
            }

            var match = TypeRegex.Match(rawType);
            if (match.Success)
            {
                var regGroups = match.Groups;
                return new Tuple<string, bool>(regGroups[2].Value, bool.Parse(regGroups[3].Value));
            }

            return null;
        }

        /// <summary>
        /// Treats the literal text "null" as missing, along with null and any value the
        /// IsNullOrEmpty extension rejects.
        /// </summary>
        [CanBeNull]
        private static string ParseGroupValue(string value)
        {
            return null == value || value.IsNullOrEmpty() || "null" == value ? null : value;
        }
    }

    public class SkinsWrapper : IJsonSerializable
    {
        [JsonProperty("skins")] 
        public Skin[] Skins { get; private set; }
    }
}
