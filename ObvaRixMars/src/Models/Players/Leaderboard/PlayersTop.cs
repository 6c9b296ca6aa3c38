/*
 * Json.NET models for leaderboard responses. LeaderboardPlayersDef holds the "players" array, and
 * each LeaderboardPlayerDef extends PlayerMetaDataDef with ranking and update fields.
 * PlayerPositionDef carries one position with its date. Setters are private, so values come only
 * from deserialization, apart from two client-side fields.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using ObvaRix.Mars.Models.Meta;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Players.Leaderboard
{
    public class LeaderboardPlayersDef : IJsonSerializable
    {
        private LeaderboardPlayersDef()
        {
        }

        [JsonProperty("players")] 
        public LeaderboardPlayerDef[] Players { get; private set; }
    }

    public class LeaderboardPlayerDef : PlayerMetaDataDef
    {
        /// <summary>
        /// Index and SearchParam are skipped by Json.NET and stay at 0 and null until the caller
        /// sets them after loading.
        /// </summary>
        [JsonIgnore]
        public int Index { get; set; }

        [JsonIgnore]
        public string SearchParam { get; set; }
        
        [JsonProperty("lastUpdate")]
        public DateTime LastUpdate { get; private set; }

        [JsonProperty("roles")]
        public List<object> Roles { get; private set; }

        [JsonProperty("version")]
        public int Version { get; private set; }

        [JsonProperty("loopIndex")]
        public int LoopIndex { get; private set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; private set; }

        [JsonProperty("weekRatingPoints")]
        public int WeekRatingPoints { get; private set; }
    }

    public class PlayerPositionDef : IJsonSerializable
    {
        private PlayerPositionDef()
        {
        }

        [JsonProperty("position")] 
        public int Position { get; private set; }

        [JsonProperty("date")] 
        public DateTime Date { get; private set; }
    }
}
