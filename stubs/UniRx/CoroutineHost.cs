// Part of the UniRx stand-in: the hidden behaviour, kept across scenes, that runs FromCoroutine's
// coroutines. It is made again if it was destroyed.
using UnityEngine;

namespace UniRx
{
    internal sealed class CoroutineHost : MonoBehaviour
    {
        private static CoroutineHost instance;

        public static CoroutineHost Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("UniRx CoroutineHost").AddComponent<CoroutineHost>();
                    DontDestroyOnLoad(instance);
                }

                return instance;
            }
        }
    }
}
