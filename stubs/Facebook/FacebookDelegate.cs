// Stand-in of the Facebook SDK's FacebookDelegate (Facebook stand-in): the callback of a call.
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);
}
