/*
 * Assembles the Hive scene in code for tests and plays the match room against it. The constructor
 * first points global state at this match: SimpleStorage's Db and local identity, MetaSettings and
 * the match settings instance. It then adds the hive behaviours to an inactive root and fills
 * their references by reflection, so nothing wakes until Start or the registered builder activates
 * the root. A separate Wire joins the room by the hive's id, records every event it gets in AtRoom
 * and is stepped on each player-loop frame. Tests send frames and packets through it, read the
 * player's replies with Received, and Dispose destroys every root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Boxes;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Behaviours.Zone;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Scenes.Hive.Buffers;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Sources.Behaviours.Items;
using ObvaRix.Mars.Storage;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Wire = ObvaRix.Mars.Engine.Wire.Wire;
using static ObvaRix.Mars.Tests.Menu.MenuScene;

namespace ObvaRix.Mars.Tests.Hive
{
    /// <summary>
    /// The Hive scene as the scene file would build it: its behaviours on one object, every serialized
    /// reference filled with a plain object (prefabs kept under an inactive holder, as assets are), the
    /// local player stored with its Db, and a second Wire in the match's room playing the room's side.
    /// </summary>
    public sealed class HiveScene : IDisposable
    {
        /// <summary>
        /// Identity of the local player; Received keeps only packets that it sent.
        /// </summary>
        public const byte Local = 1;

        /// <summary>
        /// DeclaredOnly makes GetFields return only each class's own fields, so FillFields visits
        /// each level once as it walks the base types. NonPublic reaches private fields marked
        /// SerializeField.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Every top-level object this scene made, all of them destroyed in Dispose.
        /// </summary>
        private readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// Inactive holder for prefabs: anything under it is inactive in the hierarchy, so its
        /// behaviours never wake.
        /// </summary>
        private readonly GameObject prefabs;

        public readonly Db Db;
        public readonly GameObject Root;
        public readonly Wire Room;
        /// <summary>
        /// Every event the room's Wire receives, in arrival order.
        /// </summary>
        public readonly List<EventData> AtRoom = new List<EventData>();

        public HiveScene() : this(new Db(Read<Mars.Engine.Models.Hive>("HiveMatch.json"), Read<SettingsDef>("HiveMatchSettings.json")), Local)
        {
        }

        private HiveScene(Db db, byte local)
        {
            Db = db;
            // Global storage is set first because behaviours read the Db and local identity from
            // it, and Register's builder reads both back.
            SimpleStorage.Instance.Db = Db;
            SimpleStorage.Instance.LocalIdentity = local;
            // MetaSettings keeps its settings in a private static field that is set directly here,
            // so the field name "settings" must match the class.
            typeof(MetaSettings).GetField("settings", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Mars.Models.Json.FromJson<MetaSettingsDef>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "HiveMeta.json"))));
            var matchSettings = Made(new GameObject("match settings"));
            // Kept inactive so the behaviour added next doesn't wake; its Instance and LastValue
            // are set by reflection instead.
            matchSettings.SetActive(false);
            var settings = Mars.Models.Json.FromJson<MatchSettingsDef>("{\"coefficient\": 1.5}");
            typeof(MatchSettingsManagerBehaviour).GetProperty("Instance").SetValue(null, matchSettings.AddComponent<MatchSettingsManagerBehaviour>());
            // Solo and Duo share the one settings object.
            MatchSettingsManagerBehaviour.Instance.GetType().GetProperty("LastValue").SetValue(MatchSettingsManagerBehaviour.Instance,
                new AllMatchSettings {Solo = settings, Duo = settings});

            prefabs = Made(new GameObject("prefabs"));
            prefabs.SetActive(false);

            var camera = Made(new GameObject("camera")).AddComponent<Camera>();
            // Tagged MainCamera so that Camera.main finds it.
            camera.gameObject.tag = "MainCamera";
            Made(new GameObject("noise")).AddComponent<NoiseRepositoryBehaviour>();
            Fill(Made(new GameObject("buffers")).AddComponent<SharedBuffersBehaviour>(), 1);
            Fill(Made(new GameObject("menu items")).AddComponent<MenuItemStorageBehaviour>(), 1);
            Fill(Made(new GameObject("menu styling")).AddComponent<MenuStylingBehaviour>(), 1);

            // The root stays inactive while its behaviours are added and filled. Activating it in
            // Start or in the builder wakes them all together.
            Root = Made(new GameObject("hive", typeof(RectTransform)));
            Root.SetActive(false);
            foreach (var type in new[]
                     {
                         typeof(HiveBehaviour), typeof(HiveWireBehaviour), typeof(HiveRenderBehaviour), typeof(HiveUiBehaviour),
                         typeof(InventoryBehaviour), typeof(AssembleViewBehaviour), typeof(MapBehaviour),
                         typeof(StatusEffectsUiBehaviour), typeof(SimpleCameraBehaviour), typeof(SprayBehaviour),
                         typeof(DamageIndicatorBehaviour)
                     })
            {
                Root.AddComponent(type);
            }

            var render = Root.GetComponent<HiveRenderBehaviour>();
            var actor = Prefab("actor", 3,
                typeof(Animator), typeof(CharacterController), typeof(AudioSource), typeof(ActorBehaviour),
                typeof(ActorTransformBehaviour), typeof(ActorWeaponBehaviour), typeof(ActorInventoryBehaviour),
                typeof(ActorVisibilityBehaviour), typeof(ActorCrouchBehaviour), typeof(ActorMeleeBehaviour),
                typeof(ActorThrowBehaviour), typeof(ActorTrapBehaviour), typeof(NoiseInputBehaviour),
                typeof(NoiseOutputBehaviour), typeof(ActorSkinBehaviour), typeof(ActorUiBehaviour),
                typeof(ActorTakeQueueBehaviour));
            Set(actor.GetComponent<ActorTakeQueueBehaviour>(), "itemPrefab", Prefab("take", 1, typeof(TakeQueueItemBehaviour)));
            // The actor prefab is on the Actor layer, which its gun searches; its gun's bullet draws its flight, and
            // its damage text shows a hit.
            actor.layer = LayerMask.NameToLayer("Actor");
            // The mask has only the actor layer's bit set: a layer index n gives 1 << n.
            Set(actor.GetComponent<ActorWeaponBehaviour>(), "actorMask", (LayerMask) (1 << actor.layer));
            Set(actor.GetComponent<ActorWeaponBehaviour>(), "bulletPrefab", Prefab("bullet", 1, typeof(SimpleBulletBehaviour)));
            Set(actor.GetComponent<ActorUiBehaviour>(), "damageCountTextObject", Prefab("damage", 1, typeof(Text), typeof(Animator), typeof(DamageUiBehaviour)));
            Set(render, "renderActorPrefab", actor);
            Set(render, "ragdollActorPrefab", Prefab("ragdoll", 2, typeof(AudioSource), typeof(ActorRagdollBehaviour), typeof(ActorSkinBehaviour)));
            Set(render, "dropBoxPrefab", Prefab("box", 2, typeof(DropBoxBehaviour)));
            // The zone is a child of the root, so it wakes with the root and is destroyed with it.
            var zone = new GameObject("zone", typeof(RectTransform));
            zone.transform.SetParent(Root.transform);
            // The zone's ring and its inner area each draw their line.
            Fill(zone.AddComponent<ZoneLineRender>(), 1);
            var zoneBehaviour = zone.AddComponent<ZoneBehaviour>();
            // Filling the zone behaviour creates its innerArea object, which the next line reads,
            // so these two lines must stay in this order.
            Fill(zoneBehaviour, 2);
            Fill(Get<GameObject>(zoneBehaviour, "innerArea").AddComponent<ZoneLineRender>(), 1);
            Set(render, "zoneObject", zone);
            // The scene's sprays: the base that draws one, and the overlays of the sprays that the game knows.
            Set(Root.GetComponent<SprayBehaviour>(), "sprayBasePrefab", Prefab("spray", 1, typeof(SprayRenderBehaviour)));
            Set(Root.GetComponent<SprayBehaviour>(), "sprayIds", new[] {"Spray-Spray1", "Spray-Spray2"});
            var items = Prefab("items", 1, typeof(ItemsStorageBehaviour)).GetComponent<ItemsStorageBehaviour>();
            var pistol = Prefab("pistol", 1, typeof(ItemIdentityBehaviour), typeof(WeaponBehaviour));
            // definedIds is a comma-separated list of item def ids.
            Set(pistol.GetComponent<ItemIdentityBehaviour>(), "definedIds", "100101,1100");
            var medkit = Prefab("medkit", 1, typeof(ItemIdentityBehaviour));
            Set(medkit.GetComponent<ItemIdentityBehaviour>(), "definedIds", "2000");
            Set(items, "itemsPrefabs", new[] {pistol, medkit});
            Set(items, "typeIcon", new[] {"ItemIcon", "ThrowableIcon", "ConsumeIcon", "TrapIcon"}.Select(n => new Sprite {name = n}).ToArray());
            Set(Root.GetComponent<HiveBehaviour>(), "itemsStorageBehaviour", items);
            Set(Root.GetComponent<HiveUiBehaviour>(), "defaultNoisePrefab", Prefab("noise", 2, typeof(NoiseIndicatorBehaviour)));
            Set(Root.GetComponent<InventoryBehaviour>(), "inventoryCellPrefab", Prefab("cell", 2, typeof(Button), typeof(InventoryListItemBehaviour)));
            Set(Root.GetComponent<InventoryBehaviour>(), "assembleCellPrefab", Prefab("formula", 2, typeof(AssembleListItemBehaviour)));
            // Fills everything still empty on the root's behaviours three levels deep. Fill skips
            // references that are already set, so the explicit Set calls above survive.
            foreach (var component in Root.GetComponents<MonoBehaviour>())
            {
                Fill(component, 3);
            }

            // These objects exist only because the fill above created them. Here the tutorials are
            // switched off and the Image and Animator components are added by hand.
            var position = Get<PositionLayoutBehaviour>(Root.GetComponent<HiveUiBehaviour>(), "positionLayout");
            Get<GameObject>(position, "tutorial1Object").SetActive(false);
            Get<GameObject>(position, "tutorial2Object").SetActive(false);
            Get<GameObject>(position, "mapTriggerObject").AddComponent<Image>();
            Get<Text>(position, "noticeText").gameObject.AddComponent<Animator>();
            Get<GameObject>(Root.GetComponent<HiveUiBehaviour>().NotifyLayout, "rootLayout").AddComponent<Animator>();
            Set(position, "playersCellPrefab", Prefab("player", 2, typeof(PlayerListItemBehaviour)));
            Get<ResultsLayoutBehaviour>(Root.GetComponent<HiveUiBehaviour>(), "resultsLayout").Layout.SetActive(false);
            Set(Get<BoxInventoryBehaviour>(Root.GetComponent<HiveUiBehaviour>(), "boxInventoryBehaviour"), "cellPrefab",
                Prefab("loot", 2, typeof(BoxInventoryListItemBehaviour)));
            var dollLayout = Get<GameObject>(Root.GetComponent<InventoryBehaviour>(), "dollOverlayLayout");
            // Adds one overlay slot for each doll type from 1 to 4. Each slot is filled before its
            // dollType is set, and Fill leaves value fields alone anyway.
            foreach (var dollType in new[] {1, 2, 3, 4})
            {
                var slot = new GameObject("slot" + dollType, typeof(RectTransform));
                slot.transform.SetParent(dollLayout.transform);
                var item = slot.AddComponent<OverlayDollListItemBehaviour>();
                Fill(item, 2);
                Set(item, "dollType", dollType);
            }

            Room = new Wire(false, "room", "room");
            Room.EventListener.Subscribe(AtRoom.Add);
            // Stepping the room on each player-loop frame keeps it running during StepFor; Dispose
            // unsubscribes.
            PlayerLoop.Frame += StepRoom;
        }

        /// <summary>
        /// The scene that the Hive scene's registered builder made last.
        /// </summary>
        public static HiveScene Loaded { get; private set; }

        /// <summary>
        /// Registers the Hive scene's builder with the SceneManager, as the scene file: loading the scene
        /// builds it, awake, on the match that the search stored. Disposing it makes the scene load empty again.
        /// </summary>
        public static IDisposable Register()
        {
            var name = WxScene.Hive.GetNameScene();
            // Cleared first, so a test sees null until the scene is actually loaded.
            Loaded = null;
            SceneManager.Register(name, () =>
            {
                // The builder reads the Db and identity that were stored earlier, when the scene
                // is loaded, not when it is registered.
                Loaded = new HiveScene(SimpleStorage.Instance.Db, SimpleStorage.Instance.LocalIdentity);
                Loaded.Root.SetActive(true);
            });
            // Disposing swaps in an empty builder rather than removing the registration.
            return Disposable.Create(() => SceneManager.Register(name, () => { }));
        }

        public HiveWireBehaviour Wire => Root.GetComponent<HiveWireBehaviour>();

        public HiveRenderBehaviour Render => Root.GetComponent<HiveRenderBehaviour>();

        public HiveUiBehaviour Ui => Root.GetComponent<HiveUiBehaviour>();

        /// <summary>
        /// The scene starts (its wire connects and joins), and then the room's side joins the room
        /// named after the match's hive.
        /// </summary>
        public HiveScene Start()
        {
            // Activating the root wakes the behaviours. Then 1 s of frames at 0.05 s each (20
            // frames) lets the scene's wire connect and join before the room does.
            Root.SetActive(true);
            PlayerLoop.StepFor(1f, 0.05f);
            // The room joins under the RoomId built from the hive's id once its connection
            // completes. Another 0.5 s (10 frames) follows.
            Room.Connect().Subscribe(w => Room.Join(new RoomId("v1", Db.Hive.Id).ToString()));
            PlayerLoop.StepFor(0.5f, 0.05f);
            return this;
        }

        /// <summary>
        /// A world of the match as the room would build it, at the given time from its creation.
        /// </summary>
        public World World(long createdAt = 0)
        {
            return WorldDefines.Inflate(Db.Hive, Db.SettingsDef, createdAt);
        }

        /// <summary>
        /// The room sends the local player its view of the world, and the frames run on.
        /// </summary>
        public void SendFrame(World world, long startsAfter = 1000)
        {
            // The timeline takes the world's actor count, and its current time is the world's
            // creation time.
            var timeline = TimelineDefines.NewInstance(world, (byte) world.Actors.Count, 0, world.CreatedAt);
            timeline.StartsAfter = startsAfter;
            // The frame carries no ready identities and no event buffer.
            Send(Codes.FrameWrapper, new FrameWrapper(timeline, world, new List<byte>(), null));
        }

        public void Send<T>(byte code, T packet) where T : ICompactSerializable
        {
            // After sending, 0.5 s of frames runs so that the scene receives and handles the
            // packet before the test checks anything.
            Room.Reliable(code, packet.AsCompact());
            PlayerLoop.StepFor(0.5f, 0.05f);
        }

        /// <summary>
        /// The player's packets that reached the room, of one payload type.
        /// </summary>
        public List<T> Received<T>(byte payloadType) where T : ICompactSerializable
        {
            // Only Identity events from the local player with the given payload type count. Each
            // is decoded twice: first the Identity wrapper, then its payload.
            return AtRoom.Where(e => e.Code == Codes.Identity)
                .Select(e => e.GetBytes().FromCompact<Identity>())
                .Where(i => i.Who == Local && i.PayloadType == payloadType)
                .Select(i => i.GetBytesAs<T>())
                .ToList();
        }

        public void Dispose()
        {
            PlayerLoop.Frame -= StepRoom;
            // Besides the recorded roots, this destroys the root of every active Transform, which
            // reaches objects the behaviours created themselves. Distinct gives each root one
            // Destroy.
            foreach (var root in roots.Concat(Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject)).Distinct())
            {
                Object.Destroy(root);
            }

            Room.Disconnect();
            // These frames let the deferred Destroy calls and the disconnect complete. Afterwards
            // the room is stepped once more by hand, since StepRoom no longer runs.
            PlayerLoop.StepFor(0.5f, 0.05f);
            Room.Step();
        }

        private void StepRoom()
        {
            Room.Step();
        }

        private GameObject Made(GameObject go)
        {
            roots.Add(go);
            return go;
        }

        /// <summary>
        /// A prefab: never awake itself, its copies wake when made.
        /// </summary>
        private GameObject Prefab(string name, int depth, params Type[] components)
        {
            // The prefab sits under the inactive holder, so it never wakes while its behaviours
            // are filled to the given depth.
            var prefab = new GameObject(name, typeof(RectTransform));
            prefab.transform.SetParent(prefabs.transform);
            foreach (var type in components)
            {
                prefab.AddComponent(type);
            }

            foreach (var component in prefab.GetComponents<MonoBehaviour>())
            {
                Fill(component, depth);
            }

            return prefab;
        }

        /// <summary>
        /// Gives every serialized reference of the game's behaviour that is still empty a plain object
        /// of its type under the behaviour's object (a prefab's under the holder), and fills those in
        /// turn to the depth.
        /// </summary>
        private void Fill(Component component, int depth)
        {
            // Starts from the component's actual type and places new objects under the component's
            // own transform.
            FillFields(component, component.GetType(), component.transform, depth);
        }

        private void FillFields(object target, Type type, Transform holder, int depth)
        {
            // Walks up the base types only while they belong to the game's assembly, so
            // UnityEngine's own base classes are never touched.
            for (; type != null && type.Assembly == typeof(HiveWireBehaviour).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Fields))
                {
                    // Follows Unity's rules for serialized fields: only public or SerializeField
                    // fields are filled, and readonly fields are skipped.
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        continue;
                    }

                    var value = field.GetValue(target);
                    // Unity objects use their overloaded != so that a destroyed reference counts
                    // as empty, while other values use a plain null check. Value-type fields box
                    // to non-null and so are always skipped.
                    if (value is Object o ? o != null : value != null)
                    {
                        continue;
                    }

                    // A field whose name contains "prefab" in any case, such as bulletPrefab, is
                    // made under the inactive holder; other fields are made under the behaviour's
                    // object.
                    var parent = field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? prefabs.transform : holder;
                    var made = Made(field.FieldType, field.Name, parent, depth);
                    if (made != null)
                    {
                        field.SetValue(target, made);
                    }
                }
            }
        }

        /// <summary>
        /// Picks how to make a value by its type. Arrays of concrete Unity objects get five
        /// elements and Lists get one. Other Unity objects that are not components are instantiated
        /// and named. Serializable plain classes of the game's assembly are created and filled one
        /// level shallower. GameObjects and components go to Placed. Depth only limits recursion:
        /// at depth 0 a behaviour field is still placed but not filled, and a plain class comes
        /// back null.
        /// </summary>
        private object Made(Type type, string name, Transform parent, int depth)
        {
            if (type.IsArray && Asset(type.GetElementType()))
            {
                // Elements are named after the field plus their index, so a field items gives
                // items0 to items4.
                var array = Array.CreateInstance(type.GetElementType(), 5);
                for (var i = 0; i < array.Length; i++)
                {
                    array.SetValue(Made(type.GetElementType(), name + i, parent, depth), i);
                }

                return array;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Asset(type.GetGenericArguments()[0]))
            {
                var list = (IList) Activator.CreateInstance(type);
                list.Add(Made(type.GetGenericArguments()[0], name, parent, depth));
                return list;
            }

            if (typeof(Object).IsAssignableFrom(type) && !Unity(type) && !type.IsAbstract)
            {
                // The true argument lets Activator use a non-public parameterless constructor.
                var asset = (Object) Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }

            if (!Unity(type))
            {
                // Leaves empty any enum, any type from another assembly, any non-serializable
                // type, and every type once the depth is spent.
                if (!type.IsSerializable || type.Assembly != typeof(HiveWireBehaviour).Assembly || type.IsEnum || depth <= 0)
                {
                    return null;
                }

                var plain = Activator.CreateInstance(type, true);
                FillFields(plain, type, parent, depth - 1);
                return plain;
            }

            var made = Placed(type, name, parent);
            // A placed behaviour is filled one level shallower, and other components are not
            // filled.
            if (depth > 0 && made is MonoBehaviour behaviour)
            {
                Fill(behaviour, depth - 1);
            }

            return made;
        }

        private static bool Asset(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract;
        }

        private static bool Unity(Type type)
        {
            // && binds before ||, so this means GameObject or any concrete Component: the types
            // made through Placed.
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
        }

        private static T Read<T>(string name) where T : Mars.Engine.Models.IJsonSerializable
        {
            return Json.FromJson<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name)));
        }
    }
}
