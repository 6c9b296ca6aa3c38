// Part of the Facebook stand-in: the answer to every login and Graph call, as nobody is signed in.
namespace Facebook.Unity
{
    internal sealed class NotSignedInResult : ILoginResult, IGraphResult
    {
        public string Error => "Not signed in to Facebook";
    }
}
