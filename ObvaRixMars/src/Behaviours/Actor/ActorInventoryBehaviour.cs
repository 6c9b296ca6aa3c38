/*
 * Tracks the world items near an actor and swaps the object held in its right hand. Once
 * Initialize turns overlap on, Start polls on a timer. Each poll gathers loose items and drop-box
 * contents within a radius and compares a sorted id fingerprint with the previous one to raise
 * enter or left events. Equip, Clear and Melee share the current hand render: Equip replaces it
 * and passes the item to the weapon or throw component, Clear destroys it, and Melee hides it
 * behind a melee render that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor {
    public class ActorInventoryBehaviour : MonoBehaviour {
        [SerializeField] private GameObject defaultMeleePrefab;

        /// <summary>
        /// Polling period in milliseconds; the default 250 scans four times a second.
        /// </summary>
        [SerializeField] private int overlapDelay = 250;
        [SerializeField] private float overlapRadius = 4f;
        private Db currentDb;

        /// <summary>
        /// Fingerprint of the last reported item set; it is empty before the first enter and after
        /// a left event.
        /// </summary>
        private string overlapHash;
        private List<OverlapItem> overlapItems = new List<OverlapItem>();
        private readonly ISubject<Unit> overlapEnterSubject = new Subject<Unit>();
        private readonly ISubject<Unit> overlapLeftSubject = new Subject<Unit>();

        private GameObject renderMelee;

        private GameObject currentRender;

#pragma warning disable IDE0051 // Удалите неприсвоенные закрытые члены
        [UsedImplicitly]
        private void Start () {
            // OverlapEnabled is read only here, so Initialize must run before Unity calls Start,
            // or no polling is ever subscribed.
            if (OverlapEnabled) {
                TimeSpan period = TimeSpan.FromMilliseconds(overlapDelay);
                // ObserveOnMainThread keeps the reads of transform.position and the world queries
                // on Unity's main thread; AddTo ends the subscription when this GameObject is
                // destroyed.
                Observable.Interval(period).ObserveOnMainThread().Subscribe(a => {
                    overlapItems = FindAllItems(transform.position, overlapRadius);
                    var tempHast = OverlapHash(overlapItems);

                    if (overlapHash != tempHast) {
                        // Enter fires when nothing was reported before or the new set is
                        // non-empty, so a changed set fires enter again; a change to an empty set
                        // fires left and resets the fingerprint. Example: {} to {a} enters, {a} to
                        // {a,b} enters again, {a,b} to {} leaves.
                        if (overlapHash.IsNullOrEmpty() || !overlapItems.IsNullOrEmpty()) {
                            overlapHash = tempHast;
                            overlapEnterSubject.OnNext(Unit.Default);
                        } else {
                            overlapHash = string.Empty;
                            overlapLeftSubject.OnNext(Unit.Default);
                        }
                    }
                }).AddTo(gameObject);
            }
        }

        public void Initialize (Db db, bool overlapEnabled) {
            currentDb = db;
            OverlapEnabled = overlapEnabled;
        }

        public IObservable<Unit> OverlapEnterListener => overlapEnterSubject;
        public IObservable<Unit> OverlapLeftListener => overlapLeftSubject;

        public List<OverlapItem> OverlapItems => overlapItems;
        /// <summary>
        /// Throws when OverlapItems is empty, because First has no element to return.
        /// </summary>
        public OverlapItem FirstOverlapItem => overlapItems.First();
        /// <summary>
        /// Skips null entries and keeps only items that IsAutomatic accepts against the database
        /// passed to Initialize.
        /// </summary>
        public IEnumerable<OverlapItem> OverlapAutomaticItems => OverlapItems.Where(overlap => overlap != null && overlap.Item.IsAutomatic(currentDb)).ToList();

        public OverlapItem RandomAutomaticOverlapItem => OverlapAutomaticItems.RandomElement();
        public bool OverlapEnabled { get; private set; }

        public GameObject CurrentRender => currentRender;

        public string CurrentItemId { get; private set; }

        public void Equip (GameObject prefab, Item item) {
            if (item == null) {
                return;
            }
            var actorBehaviour = GetComponent<ActorBehaviour>();
            var actorWeaponBehaviour = GetComponent<ActorWeaponBehaviour>();
            var actorThrowBehaviour = GetComponent<ActorThrowBehaviour>();
            var actorVisibility = GetComponent<ActorVisibilityBehaviour>();
            var db = SimpleStorage.Instance.Db;
            // A null item or an item with no definition returns before anything changes, so the
            // render and CurrentItemId stay as they were.
            var itemDef = db.FindItemDef(item);
            if (itemDef == null) {
                return;
            }
            // Set for any known item, even when its kind is neither weapon nor throwable and the
            // render is left unchanged.
            CurrentItemId = item.Id;
            if ("weapon" == itemDef.Kind) {
                if (null != currentRender) {
                    Destroy(currentRender);
                }
                currentRender = Instantiate(prefab, actorBehaviour.RightHandTransform);
                var weaponBehaviour = currentRender.GetComponent<WeaponBehaviour>();
                weaponBehaviour.Initialize(item);
                weaponBehaviour.SetRootColliderEnabled(false);

                // A weapon goes to the weapon component and the throw component is cleared; the
                // throwable branch below does the reverse, so after either branch only one of the
                // two holds the item.
                actorWeaponBehaviour.InitializeItem(item, weaponBehaviour.OutputTransform);
                actorThrowBehaviour.Initialize(null);
                actorVisibility.ChangeItem(GetComponent<ActorVisibilityBehaviour>());
            } else {
                if ("throwable" == itemDef.Kind) {
                    if (null != currentRender) {
                        Destroy(currentRender);
                    }
                    currentRender = Instantiate(prefab, actorBehaviour.RightHandTransform);
                    var weaponBehaviour = currentRender.GetComponent<WeaponBehaviour>();
                    weaponBehaviour.Initialize(item);
                    weaponBehaviour.SetRootColliderEnabled(false);

                    actorWeaponBehaviour.InitializeItem(null, weaponBehaviour.OutputTransform);
                    actorThrowBehaviour.Initialize(item);
                    actorVisibility.ChangeItem(GetComponent<ActorVisibilityBehaviour>());
                }
            }
        }

        public void Clear () {
            if (null != currentRender) {
                Destroy(currentRender);
            }
            // The render is destroyed in every case, but the weapon and throw components are reset
            // only when an item was equipped.
            if (CurrentItemId != null) {
                var actorWeaponBehaviour = GetComponent<ActorWeaponBehaviour>();
                var actorThrowBehaviour = GetComponent<ActorThrowBehaviour>();

                actorWeaponBehaviour.InitializeItem(null, null);
                actorThrowBehaviour.Initialize(null);
                CurrentItemId = null;
            }
        }

        public GameObject GetCurrentRender () {
            return currentRender;
        }

        public void Melee (bool isEnabled) {
            // The melee render is created once and then reused; it stays unset when the actor
            // component or its right hand is missing.
            if (null == renderMelee && null != gameObject) {
                var actorBehaviour = gameObject.GetComponent<ActorBehaviour>();
                if (null != actorBehaviour) {
                    if (null != actorBehaviour.RightHandTransform) {
                        renderMelee = Instantiate(defaultMeleePrefab, actorBehaviour.RightHandTransform);
                    }
                }
            }
            // Enabling shows the melee render in place of the equipped one; disabling restores the
            // equipped render and hides the melee render.
            if (isEnabled) {
                if (null != currentRender) {
                    GameObjects.NotActive(currentRender);
                }
                GameObjects.Active(renderMelee);
            } else {
                if (null != currentRender) {
                    GameObjects.Active(currentRender);
                }
                GameObjects.NotActive(renderMelee);
            }
        }

        private static string OverlapHash (List<OverlapItem> items) {
            if (items.IsNullOrEmpty()) {
                return string.Empty;
            }
            // Sorting makes the same set give the same fingerprint in any order; the ids are then
            // joined with no separator, so ids c, a, b give abc.
            var ids = items.OrderBy(i => i.Item.Id).Select(i => $"{i.Item.Id}").ToArray();
            return string.Join(string.Empty, ids);
        }

        private List<OverlapItem> FindAllItems (Vector3 position, float radius) {
            var worldProvider = WorldProvider.Instance;
            var allItems = new List<OverlapItem>();
            var items = worldProvider.FindItems(position, radius);
            var boxes = worldProvider.FindBoxes(position, radius);
            // Loose items get no box, each item inside a box keeps a reference to that box, and a
            // box with a null item list adds nothing.
            items.ForEach(i => {
                allItems.Add(new OverlapItem(i, null));
            });
            boxes.ForEach(b => {
                var boxItems = b.Items ?? new List<Item> { };
                boxItems.ForEach(i => {
                    allItems.Add(new OverlapItem(i, b));
                });
            });
            return allItems;
        }

        public class OverlapItem {
            public OverlapItem (Item item, DropBox dropBox = null) {
                Item = item;
                DropBox = dropBox;
            }

            public Item Item { get; set; }
            public DropBox DropBox { get; set; }

            public bool Boxed => DropBox != null;
        }
    }
}
