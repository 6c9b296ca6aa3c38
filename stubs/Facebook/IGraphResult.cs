// Stand-in of the Facebook SDK's IGraphResult (Facebook stand-in): what a Graph call answers; the game
// reads nothing of it.
namespace Facebook.Unity
{
    public interface IGraphResult
    {
    }
}
