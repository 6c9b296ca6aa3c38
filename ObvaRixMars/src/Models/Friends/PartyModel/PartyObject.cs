/*
 * One party as read from JSON: its id, the ids of its players, when it was created, and the match
 * it is tied to.
 */
using Newtonsoft.Json;
using System;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class PartyObject :IJsonSerializable
    {
        [JsonProperty( "id" )]
        public string Id { get; private set; }

        /// <summary>
        /// The player list is read from a JSON key literally named "string".
        /// </summary>
        [JsonProperty( "string" )]
        public string[] Players { get; private set; }

        [JsonProperty( "createAt" )]
        public DateTime CreateAt { get; private set; }

        [JsonProperty( "matchId" )]
        public string MatchId { get; private set; }
    }
}
