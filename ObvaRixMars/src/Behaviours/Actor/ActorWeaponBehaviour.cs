using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Storage;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// The character's gun. While the local player holds the aim stick it fires at the weapon's
    /// pace at the nearest enemy in its arc and range, or a trail when there is none, and hands
    /// each shot on as a projectiles buffer; it also draws the shots the room reports for others.
    /// </summary>
    public class ActorWeaponBehaviour : MonoBehaviour
    {
        private const string ShootAnimationKey = "Shoot";
        private const float MinAttackDelay = .1f;
        private const float DefaultFireDistance = 20f;

        [SerializeField] private GameObject bulletPrefab;
        [SerializeField] private GameObject fowObject;
        [SerializeField] private GameObject debugObject;
        [SerializeField] private LayerMask actorMask;

        private readonly ISubject<ProjectilesBuffer> bufferSubject = new Subject<ProjectilesBuffer>();
        private readonly ISubject<bool> fireCameraSubject = new Subject<bool>();

        private Transform outputTransform;
        private bool inputDown;
        private bool renderFow = true;
        private bool melee;
        private float nextFireAt;

        public IObservable<ProjectilesBuffer> BufferListener => bufferSubject;

        /// <summary>
        /// Emits on each of the local player's shots, for the camera's recoil.
        /// </summary>
        public IObservable<bool> FireCameraEffect => fireCameraSubject;

        [CanBeNull]
        public Item CurrentItem { get; private set; }

        public bool IsRenderFow
        {
            set
            {
                renderFow = value;
                RenderFow();
            }
        }

        public void SetRenderFow(bool isRender)
        {
            IsRenderFow = isRender;
        }

        public void SetDebug(bool isDebug)
        {
            if (null != debugObject)
            {
                debugObject.SetActive(isDebug);
            }
        }

        /// <summary>
        /// A null item leaves the hands without a gun; output is where the shots leave.
        /// </summary>
        public void InitializeItem([CanBeNull] Item item, [CanBeNull] Transform output)
        {
            CurrentItem = item;
            outputTransform = output;
            RenderFow();
        }

        public void SetInputDown(bool isDown)
        {
            inputDown = isDown;
            RenderFow();
        }

        /// <summary>
        /// No shots while the melee weapon is out.
        /// </summary>
        public void Melee(Item meleeItem, bool isEnabled)
        {
            melee = isEnabled;
            RenderFow();
        }

        public void Fire(Vector3 target, bool withNoise)
        {
            var animator = GetComponent<Animator>();
            if (null != animator)
            {
                animator.SetTrigger(ShootAnimationKey);
            }

            Bullet(target);
            GetComponent<ActorVisibilityBehaviour>()?.GetDelayForInvisible(true);

            if (withNoise)
            {
                var noise = GetComponent<NoiseOutputBehaviour>();
                var itemDef = SimpleStorage.Instance.Db.FindItemDef(CurrentItem);
                if (null != noise && null != itemDef)
                {
                    noise.Emit(noise.Id, itemDef.FireNoiseLevel);
                }
            }
        }

        /// <summary>
        /// One bullet a projectile, each turned by its angle off the line to the target.
        /// </summary>
        public void FireSpread(Vector3 target, ProjectilesBuffer buffer)
        {
            var origin = Origin;
            foreach (var projectile in buffer.Projectiles ?? new Projectile[0])
            {
                Bullet(origin + Quaternion.Euler(0f, projectile.DiffAngle, 0f) * (target - origin));
            }

            Fire(target, false);
        }

        /// <summary>
        /// A shot that hits nobody, drawn along the facing to the weapon's range.
        /// </summary>
        public void FireTrail()
        {
            Fire(Origin + transform.forward * FireRange(SimpleStorage.Instance.Db.FindItemDef(CurrentItem)), false);
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!inputDown || melee || null == CurrentItem || Time.time < nextFireAt)
            {
                return;
            }

            var ui = GetComponent<ActorUiBehaviour>();
            if (null != ui && ui.ImportantLock)
            {
                return;
            }

            var itemDef = SimpleStorage.Instance.Db.FindItemDef(CurrentItem);
            if (null != itemDef)
            {
                nextFireAt = Time.time + Mathf.Max(itemDef.AttackDelay, MinAttackDelay);
                Shoot(itemDef);
            }
        }

        private void Shoot(ItemDef itemDef)
        {
            var target = FindTarget(itemDef);
            var count = Mathf.Max(1, itemDef.ProjectilesCount);
            var critical = Random.value < itemDef.CriticalHitRate;
            var distance = FireRange(itemDef);
            var projectiles = Enumerable.Range(0, count).Select(i =>
            {
                var angle = count > 1 ? (int) (itemDef.FireArcDegrees * ((float) i / (count - 1) - .5f)) : 0;
                return null != target
                    ? new Projectile(Projectile.Actor, ActorDefines.ParseIdentity(target.name), new Position(target.transform.position), angle, critical)
                    : new Projectile(Projectile.Trail, 0, new Position(Origin + transform.forward * distance), angle);
            }).ToArray();
            var buffer = new ProjectilesBuffer(projectiles);

            bufferSubject.OnNext(buffer);
            fireCameraSubject.OnNext(true);

            if (null != target && buffer.HasAngles())
            {
                FireSpread(target.transform.position, buffer);
            }
            else if (null != target)
            {
                Fire(target.transform.position, true);
            }
            else
            {
                FireTrail();
            }
        }

        /// <summary>
        /// The nearest enemy within range and within half the weapon's arc of the facing that this
        /// client draws.
        /// </summary>
        [CanBeNull]
        private GameObject FindTarget(ItemDef itemDef)
        {
            var position = transform.position;
            var halfArc = Mathf.Max(itemDef.FireArcDegrees, 1f) / 2f;
            return Physics.OverlapSphere(position, FireRange(itemDef), actorMask)
                .Select(c => c.transform.root.gameObject)
                .Where(o =>
                {
                    var actor = o.GetComponent<ActorBehaviour>();
                    var visibility = o.GetComponent<ActorVisibilityBehaviour>();
                    var direction = o.transform.position - position;
                    return null != actor && !actor.Self && !actor.Ally && !actor.Occluded
                           && (null == visibility || !visibility.IsInvisible)
                           && Vector3.Angle(transform.forward, new Vector3(direction.x, 0f, direction.z)) <= halfArc;
                })
                .OrderBy(o => Vector3.Distance(o.transform.position, position))
                .FirstOrDefault();
        }

        /// <summary>
        /// The weapon's range: its fire distance, or DefaultFireDistance for an item without one.
        /// </summary>
        private static float FireRange([CanBeNull] ItemDef itemDef)
        {
            return null != itemDef && itemDef.FireDistance > 0f ? itemDef.FireDistance : DefaultFireDistance;
        }

        private Vector3 Origin => null != outputTransform ? outputTransform.position : transform.position;

        private void Bullet(Vector3 target)
        {
            if (null == bulletPrefab)
            {
                return;
            }

            var bullet = Instantiate(bulletPrefab, Origin, Quaternion.identity);
            var behaviour = bullet.GetComponent<SimpleBulletBehaviour>();
            behaviour.Init(Origin, target);
            Destroy(bullet, behaviour.GetTime);
        }

        private void RenderFow()
        {
            if (null != fowObject)
            {
                fowObject.SetActive(renderFow && inputDown && !melee && null != CurrentItem);
            }
        }
    }
}
