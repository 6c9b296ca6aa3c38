using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Kneels a character that has stood still for a while and stands it up when it moves; the
    /// same rule runs for every character, so remote ones kneel as their owner sees them.
    /// </summary>
    public class ActorCrouchBehaviour : MonoBehaviour
    {
        [SerializeField] private float crouchDelay = 2f;

        private readonly ISubject<bool> crouchSubject = new Subject<bool>();
        private ActorTransformBehaviour transformBehaviour;
        private float stillSince;
        private bool crouched;

        public IObservable<bool> CrouchListener => crouchSubject;

        [UsedImplicitly]
        private void Start()
        {
            transformBehaviour = GetComponent<ActorTransformBehaviour>();
            stillSince = Time.time;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (transformBehaviour.Moving)
            {
                stillSince = Time.time;
                if (crouched)
                {
                    crouched = false;
                    crouchSubject.OnNext(false);
                }
            }
            else if (!crouched && Time.time - stillSince >= crouchDelay)
            {
                crouched = true;
                crouchSubject.OnNext(true);
            }
        }
    }
}
