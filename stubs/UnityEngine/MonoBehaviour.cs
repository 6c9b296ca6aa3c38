// Part of the Unity engine stand-in: UnityEngine.MonoBehaviour, the base of the game's scripts. The
// player loop sends it Unity's messages (see Lifecycle) and runs its coroutines (see Coroutine).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(this, routine);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopAllCoroutines() => Coroutines.Stop(this, null);
    }
}
