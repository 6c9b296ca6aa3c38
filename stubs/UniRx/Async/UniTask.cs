// Stand-in of the UniRx.Async namespace (UniRx stand-in): the game imports it and calls none of it.
namespace UniRx.Async
{
    internal static class UniTask
    {
    }
}
