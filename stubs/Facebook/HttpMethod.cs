// Stand-in of the Facebook SDK's HttpMethod (Facebook stand-in): the method of a Graph call.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET
    }
}
