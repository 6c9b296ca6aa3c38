// Stand-in of the realtime client library's EventData (Photon stand-in): an event raised in a room,
// its content under parameter 245.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }
    }
}
