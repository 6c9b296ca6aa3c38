// Part of the Unity engine stand-in: UnityEngine.ResourceRequest, what Resources.LoadAsync gives.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
