// Stand-in of the Play Games player stats (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }
}
