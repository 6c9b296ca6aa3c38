// Part of the Unity engine stand-in: UnityEngine.Resources. The game's assets are not here, so a load
// finds nothing: Load gives null and LoadAsync finishes in the next frame with a null asset.
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => null;

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            PlayerLoop.Post(request.Complete);
            return request;
        }

        /// <summary>The objects of the type, on inactive GameObjects too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Find<T>(true).ToArray();
    }
}
