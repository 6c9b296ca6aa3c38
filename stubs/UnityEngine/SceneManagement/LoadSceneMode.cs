// Part of the Unity engine stand-in: how SceneManager loads a scene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
