// Stand-in of the realtime client library's AuthenticationValues (Photon stand-in): the token the
// server handed out, which takes a reconnecting client back to its session.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class AuthenticationValues
    {
        public string Token { get; set; }
    }
}
