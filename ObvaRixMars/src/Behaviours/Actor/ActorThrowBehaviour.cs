using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Sources.Behaviours.Items;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Throwing the held grenade: while the aim stick is held the landing spot follows how far it
    /// is pushed, and letting go throws there unless the throw was cancelled. Also draws the
    /// throws and blasts the room reports.
    /// </summary>
    public class ActorThrowBehaviour : MonoBehaviour
    {
        private const string ThrowAnimationKey = "Throw";
        private const float DefaultThrowDistance = 15f;
        private const float ThrowSpeed = 15f;

        [SerializeField] private GameObject targetObject;
        [SerializeField] private GameObject grenadePrefab;
        [SerializeField] private GameObject explosionPrefab;
        [SerializeField] private float explosionLiveTime = 2f;

        private readonly ISubject<ThrowResult> throwSubject = new Subject<ThrowResult>();
        private Item currentItem;
        private float currentDistance;
        private bool adjusting;

        public IObservable<ThrowResult> ThrowListener => throwSubject;

        public bool Initialized => null != currentItem;

        /// <summary>
        /// A null item puts the grenade away.
        /// </summary>
        public void Initialize([CanBeNull] Item item)
        {
            currentItem = item;
            CancelThrow();
        }

        /// <summary>
        /// distanceRate is how far the stick is pushed, from 0 to 1, of the grenade's range.
        /// </summary>
        public void Adjust(float distanceRate, bool isCancel)
        {
            adjusting = true;
            var itemDef = SimpleStorage.Instance.Db.FindItemDef(currentItem);
            var range = null != itemDef && itemDef.FireDistance > 0f ? itemDef.FireDistance : DefaultThrowDistance;
            currentDistance = Mathf.Clamp01(distanceRate) * range;
            if (null != targetObject)
            {
                targetObject.transform.position = Target;
                targetObject.SetActive(!isCancel);
            }
        }

        public void Throw(bool isCancel)
        {
            if (!adjusting || !Initialized)
            {
                return;
            }

            var target = Target;
            CancelThrow();
            if (isCancel)
            {
                return;
            }

            var delay = (int) (currentDistance / ThrowSpeed * 1000);
            throwSubject.OnNext(new ThrowResult(currentItem.Id, new Position(target), delay));
            ThrowAt(target);
        }

        public void CancelThrow()
        {
            adjusting = false;
            if (null != targetObject)
            {
                targetObject.SetActive(false);
            }
        }

        /// <summary>
        /// The grenade lies at the spot, with its blast circle, until it goes off.
        /// </summary>
        public void ThrowAt(Vector3 position)
        {
            var animator = GetComponent<Animator>();
            if (null != animator)
            {
                animator.SetTrigger(ThrowAnimationKey);
            }

            if (null == grenadePrefab)
            {
                return;
            }

            var itemDef = SimpleStorage.Instance.Db.FindItemDef(currentItem);
            var time = null != itemDef ? itemDef.DetonationDelay : explosionLiveTime;
            var grenade = Instantiate(grenadePrefab, position, Quaternion.identity);
            var explosion = grenade.GetComponent<ExplosionBehaviour>();
            if (null != explosion && null != itemDef)
            {
                explosion.DrawCircles(time, itemDef.BlastRadius);
            }

            Destroy(grenade, time);
        }

        public void ExplodeAt(Vector3 position)
        {
            if (null != explosionPrefab)
            {
                Destroy(Instantiate(explosionPrefab, position, Quaternion.identity), explosionLiveTime);
            }
        }

        private Vector3 Target => transform.position + transform.forward * currentDistance;

        public class ThrowResult
        {
            public ThrowResult(string itemId, Position position, int delay)
            {
                ItemId = itemId;
                Position = position;
                Delay = delay;
            }

            public string ItemId { get; private set; }

            /// <summary>
            /// Where the grenade lands.
            /// </summary>
            public Position Position { get; private set; }

            /// <summary>
            /// Milliseconds of flight, added to the grenade's own fuse.
            /// </summary>
            public int Delay { get; private set; }
        }
    }
}
