// Part of the Unity engine stand-in: UnityEngine.Material, a shader's named float values held in a table.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;
    }
}
