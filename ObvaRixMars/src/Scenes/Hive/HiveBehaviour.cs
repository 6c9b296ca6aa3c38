/*
 * Boots the hive scene. Awake lifts the frame rate limit, optionally scales the resolution and
 * creates the item storage. Start shows the overlay with a tutorial and a loading message, reads
 * the local player's medkit count and starts the connection. The overlay text moves from
 * connecting to joining to initializing as wire events arrive, and the UI is initialized once
 * actors are rendered.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive
{
    public class HiveBehaviour : MonoBehaviour
    {
        private const float ResolutionScaleFactor = .33f;
        private const string Tag = "Unload";
		
        [SerializeField] private ItemsStorageBehaviour itemsStorageBehaviour;

        /// <summary>
        /// Destroys every active object tagged Unload, and skips entries that are already destroyed
        /// and so compare equal to null.
        /// </summary>
        public static void TryUnload()
        {
            var unloads = GameObject.FindGameObjectsWithTag(Tag);
            if (!unloads.IsNullOrEmpty())
            {
                foreach (var unload in unloads)
                {
                    if (null == unload) continue;
                    Destroy(unload);
                }
            }
        }
        
        [UsedImplicitly]
        private void Awake()
        {
            RichUnity.UnlockFps(true);
            if (RichScreen.IsScaleResolution)
            {
                RichScreen.Instance.Scale(ResolutionScaleFactor);
            }
			
            Instantiate(itemsStorageBehaviour);
            // Instance is read straight after Instantiate, which runs the copy's Awake when the
            // prefab is active.
            var storage = ItemsStorageBehaviour.Instance;
            storage.Initialize(SimpleStorage.Instance.Db.SettingsDef);
        }

        [UsedImplicitly]
        private void Start()
        {
            var uiBehaviour = GetComponent<HiveUiBehaviour>();
            var spinner = _.GetString("Loading") + "... ";
			
            GameObjects.Active(uiBehaviour.OverlayLayout);
            uiBehaviour.OverlayLayout.RenderTutorial();
            uiBehaviour.OverlayLayout.RenderText(spinner);
			
            InitializeMedkit();
            Connect();
        }

        private static void InitializeMedkit()
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            // When no actor matches the local identity, CurrentMedkitCount keeps its earlier
            // value, while a matching actor without the "2000" consumable gives 0.
            var localActor = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == storage.LocalIdentity);
            if (null != localActor)
            {
                var medkit = localActor.Consumables.FirstOrDefault(c => c.RootItemDefId == "2000");
                storage.CurrentMedkitCount = medkit != null ? medkit.Count : 0;
            }
        }
        
        private void Connect()
        {
            var wireBehaviour = GetComponent<HiveWireBehaviour>();
            var renderBehaviour = GetComponent<HiveRenderBehaviour>();
            var uiBehaviour = GetComponent<HiveUiBehaviour>();
			
            uiBehaviour.OverlayLayout.RenderText(_.GetString("Connecting") + "...");
            // The Joining text replaces Connecting as soon as Connect returns, without waiting for
            // a connection event.
            wireBehaviour.Connect();
            
            uiBehaviour.OverlayLayout.RenderText(_.GetString("Joining") + "...");
            wireBehaviour.JoinListener.Subscribe(room =>
            {
                uiBehaviour.OverlayLayout.RenderText(_.GetString("Initializing") + "...");
            });
			
            wireBehaviour.InterruptListener.Subscribe(interruptUnit =>
            {
                uiBehaviour.OverlayLayout.RenderText(_.GetString("Connection error"), true);
            });
			
            // Initialize runs on every emission of the actor render stream, not only the first.
            renderBehaviour.ActorRenderListener.Subscribe(_ => uiBehaviour.Initialize());
        }
    }
}
