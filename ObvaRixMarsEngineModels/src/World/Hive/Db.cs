/*
 * Resolves item definitions, actor definitions and formulas by combining the static SettingsDef
 * with the live Hive state. Item ids are looked up first in a weak-reference cache, then either
 * decoded as assemble ids or matched to a hive item whose ItemDefId names the definition. Actor
 * formulas come from the actor's local root formula ids plus at most one consumable, and Assemble
 * creates items whose ids FindItemDef can later decode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class Db {
        public const string MleeId = "__wx_mlee";
        /// <summary>
        /// Entries hold weak references, so a definition may be collected and must then be searched
        /// for again; only ids resolved through hive items are stored.
        /// </summary>
        private readonly Dictionary<string, WeakReference> itemDefsCache = new Dictionary<string, WeakReference>();
        
        public Db(Models.Hive hive, SettingsDef settingsDef) {
            Hive = hive;
            SettingsDef = settingsDef;
        }
        
        public Models.Hive Hive { get; private set; }
        public SettingsDef SettingsDef { get; private set; }

        [CanBeNull]
        public ItemDef FindItemDef(string itemId) {
            var cacheRef = itemDefsCache.GetSafe(itemId);
            if (cacheRef != null && cacheRef.IsAlive) {
                if (cacheRef.Target is ItemDef itemCachedDef) {
                    return itemCachedDef;
                }
            }
            
            var itemDefs = SettingsDef.Items;
            // Assemble ids carry their output definition id, so they resolve without the hive and
            // are not cached.
            if (AssembleIds.IsAssembleId(itemId)) {
                var assembleIds = AssembleIds.Parse(itemId);
                return assembleIds != null
                    ? itemDefs.FirstOrDefault(itemDef => itemDef.Id == assembleIds.OutputItemDefId)
                    : null;
            } else {
                // The items of every wave are searched.
                var item = Hive.Items.SelectMany(wave => wave.Value).FirstOrDefault(hiveItem => hiveItem.Id == itemId);
                // With no matching hive item, item is null and no definition passes, so null is
                // returned.
                var foundDef = itemDefs.FirstOrDefault(itemDef => item != null && itemDef.Id == item.ItemDefId);
                // Misses are not cached and are searched again on each call.
                if (foundDef != null) {
                    itemDefsCache[itemId] = new WeakReference(foundDef);
                }
                return foundDef;
            }
        }

        [CanBeNull]
        public ItemDef FindItemDef(Item item) {
            // Dynamic items with a DynamicDef get a fresh converted ItemDef per call; other items
            // resolve by their id.
            return item == null
                ? null
                : (DynamicItems.IsDynamic(item.Id) && item.DynamicDef != null
                    ? item.DynamicDef.AsItemDef()
                    : FindItemDef(item.Id));
        }

        public ActorDef FindActorDef(byte identity) {
            // The identity is not used; every actor gets the default definition.
            return SettingsDef.DefaultActorDef;
        }

        public List<Formula> FetchActorFormulas(byte identity) {
            // First throws when no actor has this identity.
            var hiveActor = Hive.Actors.First(actor => actor.Identity == identity);
            var localFormulaIds = hiveActor.LocalSettings.RootFormulaIds;
            
            var result = localFormulaIds
                .Select(FindFormula)
                .Where(f => f != null)
                .ToList();
            
            var consumables = hiveActor.Consumables;
            if (!consumables.IsNullOrEmpty()) {
                // Only the first consumable with a positive count and a frame is added, with its
                // RootItemDefId reused as the output.
                var consumable = consumables.FirstOrDefault(it => it != null && it.Count > 0 && !string.IsNullOrEmpty(it.FrameDefId));
                if (consumable != null) {
                    result.Add(new Formula {
                        Id = consumable.Id,
                        FrameDefId = consumable.FrameDefId,
                        RootItemDefId = consumable.RootItemDefId,
                        Resource1 = consumable.Resource1,
                        Resource2 = consumable.Resource2,
                        AssemblesAfter = consumable.AssemblesAfter,
                        ClipSize = consumable.ClipSize,
                        Count = consumable.Count,
                        OutputItemDefId = consumable.RootItemDefId
                    });
                }
            }

            return result;
        }
        
        public int CurrentItemStackSize(ItemDef itemDef, IEnumerable<Item> inventory) {
            // Counts inventory items resolving to a definition with the same Id; a null inventory
            // gives 0 and unresolved items are skipped.
            if (inventory == null) return 0;
            return inventory
                .Where(item => {
                    var itemDef0 = FindItemDef(item);
                    return itemDef0 != null && itemDef0.Id == itemDef.Id;
                })
                .ToList().CountSafe();
        }

        private Formula FindFormula(string itemDefId) {
            // The item's RootId selects the formula; the copy's OutputItemDefId is the requested
            // id, so item defs sharing a root get the same formula with different outputs.
            var itemDefOpt = SettingsDef.Items.FirstOrDefault(itemDef => itemDef.Id == itemDefId);
            if (itemDefOpt != null) {
                var rootFormulaOpt = SettingsDef.Formulas.FirstOrDefault(f => f.RootItemDefId == itemDefOpt.RootId);
                return rootFormulaOpt == null
                    ? null
                    : new Formula {
                        Id = rootFormulaOpt.Id,
                        FrameDefId = rootFormulaOpt.FrameDefId,
                        RootItemDefId = rootFormulaOpt.RootItemDefId,
                        Resource1 = rootFormulaOpt.Resource1,
                        Resource2 = rootFormulaOpt.Resource2,
                        AssemblesAfter = rootFormulaOpt.AssemblesAfter,
                        ClipSize = rootFormulaOpt.ClipSize,
                        OutputItemDefId = itemDefId
                    };
            }
            return null;
        }

        public static Item Assemble(RootFormula rootFormula, Item frameItem, ItemDef outItemDef) {
            // Clip size adds the frame's current clip to the formula's, e.g. 12 + 30 = 42, or is 0
            // without a frame; the id gets a fresh random part on each call.
            var resultClipSize = frameItem == null ? 0 : frameItem.CurrentClipSize + rootFormula.ClipSize;
            return new Item {
                Id = new AssembleIds(outItemDef.Id).ToString(),
                CurrentClipSize = resultClipSize
            };
        }
    }
}
