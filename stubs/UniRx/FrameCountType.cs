// Stand-in of UniRx.FrameCountType (UniRx stand-in): the frame a micro coroutine steps in.
namespace UniRx
{
    public enum FrameCountType
    {
        Update
    }
}
