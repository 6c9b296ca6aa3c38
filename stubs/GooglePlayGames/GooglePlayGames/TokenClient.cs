// Stand-in of the Play Games token client (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}
