// Part of the Unity engine stand-in: UnityEngine.SceneManagement.Scene, a handle on a loaded scene.
using System.Linq;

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

        public bool IsValid() => handle != 0;

        public bool isLoaded => SceneManager.Loaded.Contains(this);

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return GameObject.All.Where(go => go.scene == self && go.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;

        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;

        public override bool Equals(object other) => other is Scene s && s == this;

        public override int GetHashCode() => handle;

        public override string ToString() => name;
    }
}
