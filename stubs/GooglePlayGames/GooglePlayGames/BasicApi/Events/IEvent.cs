// Stand-in of a Play Games event (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}
