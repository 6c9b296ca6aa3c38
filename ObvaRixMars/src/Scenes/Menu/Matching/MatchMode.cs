/*
 * Match modes with explicit values: Solo is 0 and Duo is 1.
 */
namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public enum MatchMode
    {
        Solo = 0,
        Duo = 1
    }
}
