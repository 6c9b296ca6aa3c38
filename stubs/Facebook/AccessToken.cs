// Stand-in of the Facebook SDK's AccessToken (Facebook stand-in): as nobody signs in, there is no
// current token.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken => null;

        public string TokenString { get; }
    }
}
