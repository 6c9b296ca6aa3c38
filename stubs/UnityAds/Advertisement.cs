// Stand-in of the Unity Ads SDK's Advertisement (ads stand-in): once initialized with a game id, every placement
// is ready, and an ad that is shown is watched to its end in the next frame.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
        }

        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            PlayerLoop.Post(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
