/*
 * Identifies a room by version and id; ToString joins them with the divider and Parse splits them
 * back apart.
 */
using System;

namespace ObvaRix.Mars.Engine.Models.Contracts
{
    public class RoomId
    {
        public const string Divider = ":wx:";
        
        public static RoomId Parse(string stringId)
        {
            // Swapping the divider for '|' lets Split use one char, so "v2:wx:abc" gives
            // ["v2","abc"]; without a divider, split[1] throws.
            var split = stringId.Replace(Divider, "|").Split('|');
            return new RoomId(split[0], split[1]);
        }
        
        public RoomId(string version, string id)
        {
            Version = version;
            Id = id;
        }
        
        public string Version { get; private set; }
        public string Id { get; private set; }

        public override string ToString()
        {
            return $"{Version}{Divider}{Id}";
        }
    }
}
