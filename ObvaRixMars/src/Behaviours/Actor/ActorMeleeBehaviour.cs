/*
 * Gives an actor a timed melee action and a periodic scan for nearby hostile actors. Execute puts
 * the inventory and weapon behaviours into melee mode and fires the animator trigger, then
 * switches both back after MeleeCooldownTime milliseconds. When OverlapEnabled is set, TryOverlap
 * polls a sphere every overlapDelay milliseconds and keeps the root objects of actors that are
 * neither Self nor Ally. It raises the enter or left stream only when that list changes between
 * empty and non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;
using Unit = UniRx.Unit;

namespace ObvaRix.Mars.Behaviours.Actor
{
  public class ActorMeleeBehaviour : MonoBehaviour
  {
    /// <summary>
    /// Milliseconds between overlap polls, read once in Start.
    /// </summary>
    [SerializeField]
    private int overlapDelay = 250;
    [SerializeField]
    private float overlapRadius = 1.2f;
    [SerializeField]
    private LayerMask actorMask;

    public bool OverlapEnabled { get; set; }
    public IObservable<Unit> OverlapEnterListener => overlapEnterSubject;
    public IObservable<Unit> OverlapLeftListener => overlapLeftSubject;

    /// <summary>
    /// Reads the root object name of the first hostile from the latest poll, so it can lag by up to
    /// overlapDelay; 0 when that poll found none.
    /// </summary>
    public byte FirstOverlapIdentity
    {
      get
      {
        var firstOverlap = overlapActors.FirstOrDefault();
        if (null != firstOverlap)
        {
          var actorName = firstOverlap.transform.root.name;
          return ActorDefines.ParseIdentity(actorName);
        }
        return 0;
      }
    }

    /// <summary>
    /// In milliseconds despite the float type, so Execute turns it into 0.7 seconds.
    /// </summary>
    public const float MeleeCooldownTime = 700f;

    private List<GameObject> overlapActors = new List<GameObject>();
    
    private bool hadOverlap;
    private readonly ISubject<Unit> overlapEnterSubject = new Subject<Unit>();
    private readonly ISubject<Unit> overlapLeftSubject = new Subject<Unit>();

    [UsedImplicitly]
    private void Start()
    {
      // Checked only here, so OverlapEnabled must be set before Start runs; setting it later
      // starts no polling.
      if (!OverlapEnabled)
        return;

      var interval = TimeSpan.FromMilliseconds(overlapDelay);
      // AddTo ties the subscription to this game object, so polling ends when the object is
      // destroyed.
      Observable.Interval(interval).ObserveOnMainThread().Subscribe(_ => { TryOverlap(); }).AddTo(gameObject);
    }

    public void Execute(Item meleeItem)
    {
      var fowTimer = TimeSpan.FromMilliseconds(MeleeCooldownTime);
      var inventoryBehaviour = GetComponent<ActorInventoryBehaviour>();
      var fowBehaviour = GetComponent<ActorWeaponBehaviour>();
      var animator = gameObject.GetComponent<Animator>();
      
      inventoryBehaviour.Melee(true);
      fowBehaviour.Melee(meleeItem, true);
      animator.SetTrigger("Shoot");
      
      Observable.Timer(fowTimer).ObserveOnMainThread().Subscribe(_ =>
      {
        // Unity's null check is also true for destroyed components, so the reset is skipped if
        // they were destroyed during the 700 ms.
        if (null != inventoryBehaviour && null != fowBehaviour)
        {
          inventoryBehaviour.Melee(false);
          fowBehaviour.Melee(meleeItem,false);
        }
      });
    }

    private void TryOverlap()
    {
      var ownPosition = transform.position;
      var overlaps = Physics.OverlapSphere(ownPosition, overlapRadius, actorMask).ToList();
      overlapActors = overlaps.IsNullOrEmpty()
        ? new List<GameObject>()
        : overlaps.Where(c =>
        {
          // Each collider of one actor passes this filter on its own, so the same root can appear
          // more than once.
          var actorBehaviour = c.transform.root.gameObject.GetComponent<ActorBehaviour>();
          return null != actorBehaviour && !actorBehaviour.Self && !actorBehaviour.Ally;
        }).Select(c => c.transform.root.gameObject).ToList();

      // Repeated polls in the same state raise nothing, so listeners see one enter per left.
      if (hadOverlap && overlapActors.IsNullOrEmpty())
      {
        hadOverlap = false;
        overlapLeftSubject.OnNext(Unit.Default);
      }
      else if (!hadOverlap && !overlapActors.IsNullOrEmpty())
      {
        hadOverlap = true;
        overlapEnterSubject.OnNext(Unit.Default);
      }
    }
  }
}
