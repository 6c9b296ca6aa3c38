// Stand-in of the Unity Ads SDK's ShowResult (ads stand-in).
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
