/*
 * Fills one crafting-list row from a formula and an actor, and reports clicks on it. Render stores
 * both arguments, reads names, icons and counts from the shared storage singletons, and then tints
 * the row by the Available check. Start wires the button once, and each allowed click pushes the
 * stored formula to ActionListener subscribers. Render must run before Available is read or the
 * button is clicked, because both use the stored actor and formula.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Extensions;
using ObvaRix.Mars.Storage.Items;
using System.Linq;
using UniRx;
using static ObvaRix.Mars.Util.GameObjects;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    /// <summary>
    /// One recipe in the crafting list: output item, optional blueprint frame, the two resource
    /// costs, and whether the actor can craft it now.
    /// </summary>
    public class AssembleListItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Colours are hex strings, parsed by RichUnity.TryParseColor on every Render; the inactive
        /// red tints both the resource icons and their counts.
        /// </summary>
        private const string InactiveTextColor = "#ff4141";
        private const string ActiveTextColor = "#ffffff";

        /// <summary>
        /// These tints are used for the two resource icons only while the recipe is available.
        /// </summary>
        private const string DefaultResOneColor = "#4BC1FF";
        private const string DefaultResTwoColor = "#FFEB87";

        [SerializeField] private CanvasGroup layout;
        [SerializeField] private Button actionButton;
        [SerializeField] private Image rarityLayout;
        [SerializeField] private Image itemImage;
        [SerializeField] private Image itemRarityImage;
        [SerializeField] private Image disableOverlay;
        [SerializeField] private Image frameImage;
        [SerializeField] private GameObject resource1Object;
        [SerializeField] private GameObject resource2Object;
        [SerializeField] private Image resource1Image;
        [SerializeField] private Image resource2Image;
        [SerializeField] private Text resource1Text;
        [SerializeField] private Text resource2Text;
        [SerializeField] private Text bulletCountText;
        [SerializeField] private GameObject levelIconObject;
        [SerializeField] private Text levelText;
        [SerializeField] private GameObject bulletCountObject;
        [SerializeField] private Text itemNameText;
        [SerializeField] private Text itemClassText;
        [SerializeField] private Text consumeCountText;

        /// <summary>
        /// Both fields are set in Render and stay null until its first call; Available and the
        /// click handler read them.
        /// </summary>
        private RootFormula currentRootFormula;
        private Engine.Models.World.Actor currentActor;
        private readonly ISubject<RootFormula> actionSubject = new Subject<RootFormula>();

        [UsedImplicitly]
        private void Start()
        {
            // Clicks are dropped while the recipe is unavailable, so listeners only ever receive
            // craftable formulas.
            actionButton.onClick.AsObservable().Where(_ => Available).Subscribe(_ =>
            {
                actionSubject.OnNext(currentRootFormula);
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
            });
        }

        public void Render(AssembleListItemArgs args)
        {
            // Render may run again on the same row, so every visual it touches is set on each
            // call; the frame image is the one exception.
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            var itemStorage = ItemsStorageBehaviour.Instance;
            currentRootFormula = args.Formula;
            currentActor = args.Actor;

            // A resource with cost 0 is hidden rather than shown as "0".
            var isResource1 = args.Formula.Resource1 > 0;
            var isResource2 = args.Formula.Resource2 > 0;

            // Names are upper-cased for display, and the frame's type name serves as the class
            // line.
            itemNameText.text = ItemsNamesStorage.GetItemName(args.Formula.RootItemDefId).ToUpper();
            itemClassText.text = ItemsNamesStorage.GetTypeNameFrame(args.Formula.FrameDefId).ToUpper();

            resource1Object.SetActive(isResource1);
            resource2Object.SetActive(isResource2);

            // Counts are written even when the object is hidden, so a later formula with a cost
            // only needs the object shown again.
            resource1Text.text = args.Formula.Resource1.ToString();
            resource2Text.text = args.Formula.Resource2.ToString();

            // The clip size gets a plus sign, so ClipSize 30 shows "+30".
            bulletCountText.text = $"+{args.Formula.ClipSize}";

            itemImage.sprite = itemStorage.IconByDefId(args.Formula.RootItemDefId);
            // The background sprite follows the formula's rarity, not the actor's inventory.
            rarityLayout.sprite = itemStorage.LayoutByDefRarity(args.Formula.Rarity());

            // This item id gets a "you have N" line from the stored medkit count instead of ammo
            // and level badges.
            if (args.Formula.RootItemDefId == "2000")
            {
                // The label uses rich-text markup: a size-20 localised "You have" with the medkit
                // count in bold gold.
                consumeCountText.text = $"<size=20>{_.GetString("You have").ToUpper()}:</size> <b><color=#FFBA00>{storage.CurrentMedkitCount}</color></b>";
                NotActive(bulletCountObject, levelIconObject);
                NotActive(itemRarityImage);
                Active(consumeCountText);
            }
            else
            {
                // This branch re-shows the badges that the other branch hides, so a row rendered
                // again for a different formula ends up consistent.
                itemRarityImage.sprite = itemStorage.IconByDefRarity(RarityToken.Frame);
                // The level comes from the output item's definition in the database, not from the
                // formula itself.
                levelText.text = args.Formula.OutputItemLevel(db).ToString();
                Active(bulletCountObject, levelIconObject);
                Active(itemRarityImage);
            }

            // "-1" means the recipe needs no frame blueprint; the frame image is then left
            // unchanged.
            if("-1" == args.Formula.FrameDefId)
            {
                // ignore
            }
            else
            {
                frameImage.sprite = itemStorage.IconByDefId(args.Formula.FrameDefId);
            }
            // Available reads currentActor and currentRootFormula, so it must be checked after
            // they are assigned above.
            if (Available)
            {
                resource1Image.color = RichUnity.TryParseColor(DefaultResOneColor);
                resource2Image.color = RichUnity.TryParseColor(DefaultResTwoColor);
                resource1Text.color = RichUnity.TryParseColor(ActiveTextColor);
                resource2Text.color = RichUnity.TryParseColor(ActiveTextColor);
                // Hiding the overlay exposes the row; the overlay is shown again in the else
                // branch.
                NotActive(disableOverlay);
            }
            else
            {
                resource1Image.color = RichUnity.TryParseColor(InactiveTextColor);
                resource2Image.color = RichUnity.TryParseColor(InactiveTextColor);
                resource1Text.color = RichUnity.TryParseColor(InactiveTextColor);
                resource2Text.color = RichUnity.TryParseColor(InactiveTextColor);
                // The overlay marks the row as disabled; clicks are also dropped by the Where
                // filter in Start.
                Active(disableOverlay);
            }
        }

        /// <summary>
        /// Emits only formulas that passed Available at click time.
        /// </summary>
        public IObservable<RootFormula> ActionListener
        {
            get { return actionSubject; }
        }

        /// <summary>
        /// Requires both resource counts to cover the cost and either a blueprint for the frame in
        /// the inventory or no frame at all; a null inventory counts as empty.
        /// </summary>
        public bool Available
        {
            get
            {
                var db = SimpleStorage.Instance.Db;
                // is blueprint exists
                var items = currentActor.Inventory ?? new System.Collections.Generic.List<Engine.Models.Commons.Item>();
                // Scans the whole inventory, looking up each item's definition, and matches its id
                // against the formula's frame id; items with no definition are skipped.
                var isFrameBluePrint = items.Any(item =>
                {
                    var def = db.FindItemDef(item);
                    return def != null && def.Id == currentRootFormula.FrameDefId;
                });
                // is resource1
                var isResource1 = currentActor.Resource1 >= currentRootFormula.Resource1;
                // is resource2
                var isResource2 = currentActor.Resource2 >= currentRootFormula.Resource2;

                // Example: with FrameDefId "-1" and costs 5 and 0, an actor holding 5 and 0 gets
                // true without any blueprint.
                return (isFrameBluePrint || currentRootFormula.FrameDefId == "-1") && isResource1 && isResource2;
            }
        }

        /// <summary>
        /// Bundles the inputs that Render copies into the row's fields.
        /// </summary>
        public class AssembleListItemArgs
        {
            public AssembleListItemArgs(Formula formula, Engine.Models.World.Actor actor)
            {
                Formula = formula;
                Actor = actor;
            }
            public Formula Formula { get; private set; }
            public Engine.Models.World.Actor Actor { get; private set; }
        }
    }
}
