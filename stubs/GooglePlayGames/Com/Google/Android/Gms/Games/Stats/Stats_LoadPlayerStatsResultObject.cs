// Stand-in of the loaded player stats result (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
