using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Hiding in bushes: a character inside a bush is invisible until it fires or is hit, which
    /// shows it for a while. The local character is handed the rendered characters and hides the
    /// invisible ones that are not close to it.
    /// </summary>
    public class ActorVisibilityBehaviour : MonoBehaviour
    {
        private const string BushMaskKey = "Bush";

        [SerializeField] private float delayForInvisible = 2f;
        [SerializeField] private float visibleDistance = 3f;

        private readonly ISubject<bool> visibilitySubject = new Subject<bool>();
        private int bushCount;
        private float visibleUntil;
        private bool shown = true;

        /// <summary>
        /// The rendered characters by identity, set on the local character only.
        /// </summary>
        public Dictionary<byte, GameObject> Actors { private get; set; }

        public bool IsBush => bushCount > 0;

        public bool IsInvisible { get; private set; }

        /// <summary>
        /// Emits each change of IsInvisible.
        /// </summary>
        public IObservable<bool> VisibilityListener => visibilitySubject;

        /// <summary>
        /// With reveal, the character stays visible for the delay from now. Returns the seconds
        /// left until it may hide again.
        /// </summary>
        public float GetDelayForInvisible(bool reveal)
        {
            if (reveal)
            {
                visibleUntil = Time.time + delayForInvisible;
                Refresh();
            }

            return Mathf.Max(0f, visibleUntil - Time.time);
        }

        /// <summary>
        /// A new item went into the hand: it takes the shown or hidden state of the given
        /// character's body.
        /// </summary>
        public void ChangeItem(ActorVisibilityBehaviour visibility)
        {
            Render(visibility.shown);
        }

        [UsedImplicitly]
        private void Update()
        {
            Refresh();
            if (null == Actors)
            {
                return;
            }

            foreach (var actor in Actors.Values)
            {
                var other = null != actor ? actor.GetComponent<ActorVisibilityBehaviour>() : null;
                if (null == other || other == this)
                {
                    continue;
                }

                var near = Vector3.Distance(transform.position, actor.transform.position) <= visibleDistance;
                other.Render(!other.IsInvisible || near);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(BushMaskKey))
            {
                bushCount++;
                Refresh();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(BushMaskKey))
            {
                bushCount = Mathf.Max(0, bushCount - 1);
                Refresh();
            }
        }

        private void Refresh()
        {
            var invisible = IsBush && Time.time >= visibleUntil;
            if (invisible != IsInvisible)
            {
                IsInvisible = invisible;
                visibilitySubject.OnNext(invisible);
            }
        }

        /// <summary>
        /// An occluded character stays undrawn whatever its visibility.
        /// </summary>
        private void Render(bool isShown)
        {
            shown = isShown;
            var actorBehaviour = GetComponent<ActorBehaviour>();
            var drawn = isShown && (null == actorBehaviour || !actorBehaviour.Occluded);
            foreach (var render in GetComponentsInChildren<Renderer>(true))
            {
                render.enabled = drawn;
            }
        }
    }
}
