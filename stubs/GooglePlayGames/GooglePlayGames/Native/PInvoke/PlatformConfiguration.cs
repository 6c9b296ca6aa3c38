// Stand-in of the native Play Games platform configuration (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
