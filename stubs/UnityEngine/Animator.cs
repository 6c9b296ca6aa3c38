// Part of the Unity engine stand-in: UnityEngine.Animator. It plays nothing: it keeps the parameters that
// are set (bools, floats, ints, triggers) and its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name) => parameters[name] = true;

        public void ResetTrigger(string name) => parameters[name] = false;

        /// <summary>No clip plays, so there is no clip information.</summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
    }
}
