/*
 * Receiving end of the noise system. Whatever calls Next pushes arguments into a subject, and
 * subscribers read them through Listener. Id names this receiver, and the repository's Remove
 * matches on it.
 */
using System;
using UnityEngine;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Noise
{
    public class NoiseInputBehaviour : MonoBehaviour
    {
        [SerializeField] private string id = "unknown-input";
        /// <summary>
        /// A plain Subject keeps no history, so only subscribers present when Next runs receive
        /// that noise.
        /// </summary>
        private readonly ISubject<NoiseInputArgs> inputSubject = new Subject<NoiseInputArgs>();

        public void Next(NoiseInputArgs args)
        {
            inputSubject.OnNext(args);
        }

        public void SetId(string inputId)
        {
            id = inputId;
        }

        public IObservable<NoiseInputArgs> Listener
        {
            get { return inputSubject; }
        }

        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Carries the emitter's id, the strength it used as a search radius, and the emitter's
        /// transform.
        /// </summary>
        public class NoiseInputArgs
        {
            public NoiseInputArgs(string outputId, float strenght, Transform target)
            {
                OutputId = outputId;
                Strenght = strenght;
                Target = target;
            }

            public string OutputId { get; private set; }
            public float Strenght { get; private set; }
            public Transform Target { get; private set; }
        }
    }
}
