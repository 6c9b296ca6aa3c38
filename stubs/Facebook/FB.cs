// Stand-in of the Facebook SDK's FB (Facebook stand-in): ready from the start, never signed in. A
// login or a Graph call answers, in the next frame, with a result that tells so; app events are
// recorded in LoggedAppEvents, not sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> LoggedAppEvents =
            new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static bool IsInitialized => true;

        public static bool IsLoggedIn => false;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            PlayerLoop.Post(() => callback?.Invoke(new NotSignedInResult()));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            PlayerLoop.Post(() => callback?.Invoke(new NotSignedInResult()));
        }

        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters = null)
        {
            LoggedAppEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, parameters));
        }
    }
}
