/*
 * Builds the inventory screen from an actor. It covers the crafting list, the inventory grid
 * padded with empty slots, equipped doll slots, resource counters, a fullness bar and a
 * craftable-count indicator. Clicks from the child cells are re-exposed as observables for a
 * controller to handle. Awake wires the close button and forwards the doll and overlay-slot
 * streams once. Render redraws everything, and Open and Close switch between the full screen and
 * the overlay doll strip and track Opened. A timed banner appears through Notify, or automatically
 * when the craftable count rises between renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class InventoryBehaviour : MonoBehaviour
    {
        // 5 secs
        private const int InventoryNortificationDelay = 5000;

        [SerializeField] private GameObject inventoryLayout;

        [SerializeField] private GameObject assemblePanel;
        [SerializeField] private GameObject dollPanel;
        [SerializeField] private GameObject inventoryPanel;

        [SerializeField] private GameObject dollOverlayLayout;

        [SerializeField] private Button closeButton;

        [SerializeField] private Text resource1Text;
        [SerializeField] private Text resource2Text;

        [SerializeField] private Text resource1UiPanelText;
        [SerializeField] private Text resource2UiPanelText;

        [SerializeField] private GameObject rootAssembleListLayout;

        /// <summary>
        /// Every text in this list receives the same "current/max" string.
        /// </summary>
        [SerializeField] private List<Text> inventorySizeText;

        [SerializeField] private Image inventoryFullnessImage;

        [SerializeField] private GameObject assembleCellPrefab;

        [SerializeField] private GameObject rootInventoryListLayout;
        [SerializeField] private GameObject inventoryCellPrefab;

        [SerializeField] private InventoryDollBehaviour dollBehaviour;

        [SerializeField] private GameObject assamblingEnabledIndicator;
        [SerializeField] private GameObject assamblingAnimationIndicator;
        [SerializeField] private Text assamblingElementsCountText;

        [Header("Notification")] 
        
        [SerializeField] private GameObject inventoryNotificationObject;
        [SerializeField] private Text inventoryNotificationText;

        [Header("Localization")]
        
        [SerializeField] private Text craftingTitleText;
        [SerializeField] private Text equippedTitleText;
        [SerializeField] private Text inventoryTittleText;

        [SerializeField] private Text closeButtonText;
        
        /// <summary>
        /// Each subject here backs one public listener; this one carries the int emitted by an
        /// overlay slot click.
        /// </summary>
        private readonly ISubject<int> overlayDollSubject = new Subject<int>();
        private readonly ISubject<RootFormula> assembleSubject = new Subject<RootFormula>();
        private readonly ISubject<string> inventoryActionSubject = new Subject<string>();
        private readonly ISubject<string> inventoryDropSubject = new Subject<string>();
        private readonly ISubject<InventoryDollBehaviour.InventoryDollEvent> dollActionSubject = new Subject<InventoryDollBehaviour.InventoryDollEvent>();
        private readonly ISubject<string> dollUnequipSubject = new Subject<string>();
        private readonly ISubject<string> dollDropSubject = new Subject<string>();

        /// <summary>
        /// Craftable count from the previous RenderAssmbleIndicator call. It starts at 0, so the
        /// first render with any craftable formula shows the notice.
        /// </summary>
        private int currentAssamblingItemsCount;
        /// <summary>
        /// Holds only Notify's hide timer so a later Notify can cancel it.
        /// </summary>
        private IDisposable notifyDisposable;

        /// <summary>
        /// Looks up each title by its localization key and upper-cases the result.
        /// </summary>
        private void DoLocalize()
        {
            craftingTitleText.text = "Crafting".GetString().ToUpper();
            equippedTitleText.text = "Equipped".GetString().ToUpper();
            inventoryTittleText.text = "Inventory".GetString().ToUpper();
            closeButtonText.text = "Close".GetString().ToUpper();
        }

        [UsedImplicitly]
        private void Awake()
        {
            closeButton.OnClickAsObservable()
                       .Subscribe(_ =>
                                      {
                                          Close();
                                          SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                                      });

            // The doll's and the overlay slots' own streams are handed on through this view's.
            dollBehaviour.ActionListener.Subscribe(dollActionSubject.OnNext);
            dollBehaviour.UnequipListener.Subscribe(dollUnequipSubject.OnNext);
            dollBehaviour.DropListener.Subscribe(dollDropSubject.OnNext);
            // DollItems is evaluated once here, so only overlay slots found among the children at
            // Awake are forwarded.
            DollItems.ForEach(item => item.ClickListener.Subscribe(overlayDollSubject.OnNext));
        }

        /// <summary>
        /// With dollOnly the inventory grid and crafting list are not rebuilt. The counters, count
        /// text, craft indicator and doll are always refreshed.
        /// </summary>
        public void Render(Engine.Models.World.Actor actor, bool dollOnly = false)
        {
            resource1Text.text = actor.Resource1.ToString();
            resource2Text.text = actor.Resource2.ToString();
            resource1UiPanelText.text = actor.Resource1.ToString();
            resource2UiPanelText.text = actor.Resource2.ToString();
            
            DollItems.ForEach(item =>
                              {
                                  // Takes the first doll entry whose type matches the slot; a null
                                  // Doll leaves every slot empty.
                                  var doll = actor.Doll?.FirstOrDefault(i => i.DollType == item.EngineDollType);

                                  if (doll != null)
                                  {
                                      item.Render(actor, doll.Item);
                                      // A slot is highlighted only when the actor's active weapon
                                      // has the same id as the slot's item.
                                      item.SetSelected(actor.ActiveWeapon != null && actor.ActiveWeapon.Id == doll.Item.Id);
                                  }
                                  else
                                  {
                                      item.Empty();
                                      item.SetSelected(false);
                                  }
                              });

            if (!dollOnly)
            {
                RenderInventory(actor);
                RenderAssemble(actor);
            }
            
            RenderInventoryCount(actor);
            RenderAssmbleIndicator(actor);

            dollBehaviour.Render(actor);
        }

        /// <summary>
        /// Refreshes only the four resource texts, without rebuilding any list.
        /// </summary>
        public void UpdateResources(Engine.Models.World.Actor actor)
        {
            resource1Text.text = actor.Resource1.ToString();
            resource2Text.text = actor.Resource2.ToString();
            resource1UiPanelText.text = actor.Resource1.ToString();
            resource2UiPanelText.text = actor.Resource2.ToString();
        }

        /// <summary>
        /// Only slots with a matching doll entry are updated; empty slots are left as they are.
        /// </summary>
        public void UpdateText(Engine.Models.World.Actor actor)
        {
            DollItems.ForEach(item =>
                              {
                                  var doll = actor.Doll?.FirstOrDefault(i => i.DollType == item.EngineDollType);

                                  if (doll != null)
                                  {
                                      item.UpdateText(actor, doll.Item);
                                  }
                              });
        }

        /// <summary>
        /// Destroys the list cells and empties the doll views; resource texts and
        /// currentAssamblingItemsCount are not reset.
        /// </summary>
        public void Empty()
        {
            rootAssembleListLayout.transform.ClearUnsafe();
            rootInventoryListLayout.transform.ClearUnsafe();
            
            dollBehaviour.Empty();
            DollItems.ForEach(item => item.Empty());
        }

        /// <summary>
        /// Calls GetComponentsInChildren on every access, so each use returns a fresh list of the
        /// current slots.
        /// </summary>
        public List<OverlayDollListItemBehaviour> DollItems => dollOverlayLayout.GetComponentsInChildren<OverlayDollListItemBehaviour>().ToList();

        public IObservable<int> OverlayDollListener => overlayDollSubject;

        public IObservable<string> InventoryActionListener => inventoryActionSubject;
        public IObservable<string> InventoryDropListener => inventoryDropSubject;
        
        public IObservable<RootFormula> AssembleListener => assembleSubject;

        public IObservable<InventoryDollBehaviour.InventoryDollEvent> DollActionListener => dollActionSubject;
        /// <summary>
        /// Exposed as ISubject rather than IObservable, so callers can also push values into it.
        /// </summary>
        public ISubject<string> DollUnequipListener => dollUnequipSubject;
        public ISubject<string> DollDropListener => dollDropSubject;

        public GameObject InventoryLayout => inventoryLayout;
        public GameObject InventoryNotificationObject => inventoryNotificationObject;

        /// <summary>
        /// Rebuilds the grid as one cell per distinct item followed by empty cells for the free
        /// capacity. For example, max 20 and size 12 give 8 empty cells after the items. A size
        /// above the max is clamped by Math.Max to 0 empty cells.
        /// </summary>
        private void RenderInventory(Engine.Models.World.Actor actor)
        {
            rootInventoryListLayout.transform.ClearUnsafe();
            
            var db = SimpleStorage.Instance.Db;
            
            var actorSize = actor.CalculateInventorySize(db);
            var maxSize = db.FindActorDef(actor.Identity).InventorySize;

            var items = actor.InventoryDistinct(db);
            
            var remainder = Math.Max(maxSize - actorSize, 0);

            items.ForEach(item =>
                          {
                              var itemDef = db.FindItemDef(item);
                              
                              var go = Instantiate(inventoryCellPrefab);
                              // SetParent keeps world position, so scale is reset to one and z is
                              // zeroed afterwards to sit flat in the layout.
                              go.transform.SetParent(rootInventoryListLayout.transform, true);
                              go.transform.localScale = Vector3.one;

                              var x = go.transform
                                        .localPosition.x;
                              var y = go.transform
                                        .localPosition.y;
                              
                              go.transform.localPosition = new Vector3(x, y, 0f);

                              var box = go.GetComponent<InventoryListItemBehaviour>();
                              box.Render(actor, item);
                              
                              // Each subscription captures its own item, so the emitted id is that
                              // cell's item id.
                              box.ActionListener.Subscribe(_ =>
                                            {
                                                inventoryActionSubject.OnNext(item.Id);
                                                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                                            });

                              box.DropListener.Subscribe(_ =>
                                                  {
                                                      inventoryDropSubject.OnNext(item.Id);
                                                      SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                                                  });
                          });

            for (var i = 0; i < remainder; i++)
            {
                var go = Instantiate(inventoryCellPrefab);
                go.transform.SetParent(rootInventoryListLayout.transform, true);
                go.transform.localScale = Vector3.one;
                
                var x = go.transform
                          .localPosition.x;
                var y = go.transform
                          .localPosition.y;
                              
                go.transform.localPosition = new Vector3(x, y, 0f);
                
                var box = go.GetComponent<InventoryListItemBehaviour>();
                box.Empty();
            }
        }

        private void RenderInventoryCount(Engine.Models.World.Actor actor)
        {
            var db = SimpleStorage.Instance.Db;
            
            var inventoryMaxSize = db.FindActorDef(actor.Identity).InventorySize;
            // Clamped so the display never exceeds the maximum: max 20 and size 23 show "20/20"
            // and a full bar.
            var currentInventorySize = Math.Min(inventoryMaxSize, actor.CalculateInventorySize(db));

            inventorySizeText.ForEach(a => a.text = $"{currentInventorySize}/{inventoryMaxSize}");

            // The float cast avoids integer division; 12 of 20 gives a fill of 0.6.
            inventoryFullnessImage.fillAmount = (float) currentInventorySize / inventoryMaxSize;
        }

        /// <summary>
        /// Creates one cell per formula of the actor. The click subscription is attached before
        /// Render, and each click emits that cell's formula.
        /// </summary>
        private void RenderAssemble(Engine.Models.World.Actor actor)
        {
            rootAssembleListLayout.transform.ClearUnsafe();
            
            var storage = SimpleStorage.Instance;

            var db = storage.Db;
            db.FetchActorFormulas(actor.Identity)
              .ForEach(
                  formula =>
                  {
                      var item = Instantiate(assembleCellPrefab);
                      item.transform.SetParent(rootAssembleListLayout.transform, true);
                      item.transform.localScale = Vector3.one;
                      
                      var x = item.transform
                                  .localPosition.x;
                      var y = item.transform
                                  .localPosition.y;
                              
                      item.transform.localPosition = new Vector3(x, y, 0f);

                      AssembleListItemBehaviour.AssembleListItemArgs args = new AssembleListItemBehaviour.AssembleListItemArgs(
                                                                              formula,
                                                                              actor
                                                                          );

                      var assembleBehaivour = item.GetComponent<AssembleListItemBehaviour>();

                      assembleBehaivour.ActionListener
                                       .Subscribe(
                                           _ =>
                                           {
                                               assembleSubject.OnNext(args.Formula);
                                               SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                                           });

                      assembleBehaivour.Render(args);
                  });
        }
        
        /// <summary>
        /// Counts formulas the actor can craft now. A formula qualifies when its frame item is
        /// equipped or carried, both resources meet the cost, and its root def id is not "2000".
        /// The count drives the indicator and the rise-triggered notice.
        /// </summary>
        private void RenderAssmbleIndicator(Engine.Models.World.Actor actor)
        {
            var assemblingCount = 0;
            
            var db = SimpleStorage.Instance.Db;
            db.FetchActorFormulas(actor.Identity)
              .ForEach(
                  formula =>
                  {
                      var args = new AssembleListItemBehaviour.AssembleListItemArgs(formula, actor);

                      // A null Doll or Inventory is treated as an empty list, so the search below
                      // just finds nothing.
                      var doll = actor.Doll ?? new List<DollItem>();
                      var inventory = actor.Inventory ?? new List<Engine.Models.Commons.Item>();

                      List<Engine.Models.Commons.Item> items = new List<Engine.Models.Commons.Item>();
                      
                      items.AddRange(doll.Select(i => i.Item));
                      items.AddRange(inventory);

                      var isRootMatched = items.Any(
                          item =>
                          {
                              var itemDef = db.FindItemDef(item);
                              // Items without a definition never match; otherwise the definition
                              // id is compared with the formula's frame id.
                              return itemDef != null && itemDef.Id == formula.FrameDefId;
                          });

                      var isResource1Enough = actor.Resource1 >= formula.Resource1;
                      var isResource2Enough = actor.Resource2 >= formula.Resource2;

                      var isPreview = args.Formula.RootItemDefId == "2000";
                              
                      if (isRootMatched && isResource1Enough && isResource2Enough && !isPreview)
                      {
                          assemblingCount++;
                      }
                  });

            // The notice appears only on a rise: 1 to 2 shows it, while 2 to 2 or 2 to 1 does not.
            // This timer is not kept in notifyDisposable, so Notify does not cancel it.
            if (currentAssamblingItemsCount < assemblingCount)
            {
                inventoryNotificationObject.SetActive(true);
                inventoryNotificationText.text = "You can craft new weapon!".GetString();
                
                var time = TimeSpan.FromMilliseconds(InventoryNortificationDelay);

                Observable
                   .Timer(time)
                   .ObserveOnMainThread()
                   .Subscribe(_ => { inventoryNotificationObject.SetActive(false); });
            }

            // Stored after the comparison so the next render compares against this count.
            currentAssamblingItemsCount = assemblingCount;
            
            assamblingEnabledIndicator.SetActive(assemblingCount > 0);
            assamblingAnimationIndicator.SetActive(assemblingCount > 0);
            assamblingElementsCountText.text = assemblingCount.ToString();
        }

        /// <summary>
        /// Sets Opened before rendering and shows the full screen while hiding the overlay doll
        /// strip. With isOverlay only the inventory panel is shown.
        /// </summary>
        public void Open(Engine.Models.World.Actor actor, bool isOverlay = false)
        {
            Opened = true;
            
            Render(actor);

            new [] {inventoryLayout}.Active();
            new [] {dollOverlayLayout}.NotActive();

            if (isOverlay)
            {
                new [] {assemblePanel, dollPanel}.NotActive();
                new [] {inventoryPanel}.Active();
            } else {
                new [] {assemblePanel, dollPanel, inventoryPanel}.Active();
            }
        }

        /// <summary>
        /// Reverses Open and also clears the doll selection through SelectDollLayout with its
        /// default slot.
        /// </summary>
        public void Close()
        {
            Opened = false;
            
            new [] {inventoryLayout}.NotActive();
            new [] {dollOverlayLayout}.Active();
            
            SelectDollLayout(false);
        }
        
        /// <summary>
        /// Disposing the previous timer first gives each message the full five seconds. Calls at 0
        /// s and 3 s hide the banner at 8 s, not 5 s.
        /// </summary>
        public void Notify(string message)
        {
            notifyDisposable?.Dispose();
            notifyDisposable = null;
            
            inventoryNotificationObject.SetActive(true);
            inventoryNotificationText.text = message;
            
            var time = TimeSpan.FromMilliseconds(InventoryNortificationDelay);

            notifyDisposable = Observable
                               .Timer(time)
                               .ObserveOnMainThread()
                               .Subscribe(_ => { inventoryNotificationObject.SetActive(false); });
        }

        public bool Opened { get; private set; }

        /// <summary>
        /// Forwards the selection state and slot index to the doll view unchanged.
        /// </summary>
        public void SelectDollLayout(bool isSelected, int dollLayout = 0)
        {
            dollBehaviour.Select(isSelected, dollLayout);
        }
    }
}
