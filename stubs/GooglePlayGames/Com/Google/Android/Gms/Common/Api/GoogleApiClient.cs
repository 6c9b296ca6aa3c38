// Stand-in of Google Play services' API client (Google Play Games stand-in): an empty declaration;
// ObvaRixMars' GooglePlayGames and Com files name it and call nothing of it.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }
}
