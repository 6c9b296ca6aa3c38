// Stand-in of the Facebook SDK's ILoginResult (Facebook stand-in): what a login answers.
namespace Facebook.Unity
{
    public interface ILoginResult
    {
        string Error { get; }
    }
}
