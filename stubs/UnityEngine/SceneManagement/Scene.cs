// Part of the Unity engine stand-in: UnityEngine.SceneManagement.Scene, a handle on a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int handle, string name)
        {
            this.handle = handle;
            this.name = name;
        }

        public int handle { get; }

        public string name { get; }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;

        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;

        public override bool Equals(object other) => other is Scene s && s == this;

        public override int GetHashCode() => handle;

        public override string ToString() => name;
    }
}
