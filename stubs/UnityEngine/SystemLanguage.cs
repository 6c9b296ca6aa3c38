// Part of the Unity engine stand-in: the languages Application.systemLanguage can name.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Indonesian = 20,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Thai = 36,
        Unknown = 42
    }
}
