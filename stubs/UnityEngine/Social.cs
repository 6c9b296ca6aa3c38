// Part of the Unity engine stand-in: UnityEngine.Social. There is no platform social service here: the
// local user is not signed in and has no id.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        private sealed class LocalUser : ILocalUser
        {
            public string id => "0";

            public bool authenticated => false;
        }
    }
}
