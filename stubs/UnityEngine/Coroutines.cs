// Part of the Unity engine stand-in: the running coroutines of all MonoBehaviours, resumed by the frames
// of the player loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }

            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(owner, routine);
            Running.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine) =>
            StopWhere(c => c.Owner == owner && (routine == null || c.Routine == routine));

        /// <summary>
        /// This stops the coroutine whichever MonoBehaviour asks; in Unity, StopCoroutine acts only
        /// on the MonoBehaviour that started it.
        /// </summary>
        internal static void Stop(Coroutine coroutine) => StopWhere(c => c == coroutine);

        internal static void Resume(bool atEndOfFrame)
        {
            Running.RemoveAll(c => c.Done);
            foreach (var coroutine in Running.ToArray())
            {
                coroutine.TryResume(atEndOfFrame);
            }

            Running.RemoveAll(c => c.Done);
        }

        private static void StopWhere(System.Predicate<Coroutine> match)
        {
            foreach (var coroutine in Running.FindAll(match))
            {
                coroutine.Stop();
            }
        }
    }
}
