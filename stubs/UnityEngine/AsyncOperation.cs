// Part of the Unity engine stand-in: UnityEngine.AsyncOperation, a load that finishes over frames of the
// player loop (see SceneManager and Resources).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }

        public bool isDone { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
