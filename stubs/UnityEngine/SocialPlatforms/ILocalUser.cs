// Part of the Unity engine stand-in: UnityEngine.SocialPlatforms.ILocalUser, the signed-in player of the
// platform's social service.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }

        bool authenticated { get; }
    }
}
